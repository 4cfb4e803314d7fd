/*
 * Keeps a cursor's cell position on a piece panel, moves it within limits that depend on the
 * cursor type, and draws it with eased motion and a pulsing aura. MueveCursor changes
 * posicionCursor in cell units. Update turns that cell into a pixel target and eases two delayed
 * coordinates toward it: a faster one for the cursor and a slower one for the held piece. Draw
 * renders at those delayed coordinates and stores the panel origin that the next Update reads, so
 * each Update works from the origin passed to the previous Draw. The panel supplies the vertical
 * scroll, free-space percentage, player type and sound system.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Another_Puzzle_LIVE
{
    public class Cursor
    {
        #region Tipos

        ///
        ///     Identifica los tipos de cursor disponibles de acuerdo con el sprite usado
        ///
        public enum tiposDeCursor
        {
            UnBloque,
            DosBloques,
            CuatroBloques,
            SeisBloques,
            UnBloqueMovil
        };

        ///
        ///     Identifica las direcciones con las que mover un cursor
        ///
        public enum movimientosDelCursor
        {
            Arriba,
            Abajo,
            Izquierda,
            Derecha
        };

        ///
        ///     Identifica las direcciones disponibles de giro
        ///
        public enum direccionesDeGiro
        {
            ArribaY = 0,
            AbajoHorarioA = 1,
            IzquierdaX = 2,
            DerechaAntihorarioB = 3
        };

        #endregion

        #region Instanciacion de variables

        /// <summary>
        /// Equals the number of members in tiposDeCursor.
        /// </summary>
        public const int tiposDeCursorTotal = 5;
        /// <summary>
        /// Cell coordinates: X is the column counted from 0 and Y the row. MueveCursor keeps X in
        /// 0..limit and Y in 1..limit, so row 0 is never reached.
        /// </summary>
        public Vector2 posicionCursor;
        /// <summary>
        /// Pixel target that Update computes from posicionCursor, the panel origin and the vertical
        /// scroll.
        /// </summary>
        public Vector2 coordenadaGraficaReal;
        /// <summary>
        /// Eased pixel position where the cursor sprites are drawn; Update closes 1/6 of the
        /// remaining gap each call.
        /// </summary>
        public Vector2 coordenadaGraficaRetrasada;
        /// <summary>
        /// Eased position for the held piece. It closes only 1/12 of the gap per Update, so it
        /// trails the cursor, and it is pushed off by (-12, +12) whenever the held piece changes.
        /// </summary>
        public Vector2 coordenadaGraficaRetrasadaPiezaEnCursor;
        public tiposDeCursor tipoCursor;
        int filas;
        int columnas;
        public Pieza piezaEnCursor;
        /// <summary>
        /// Copy of the held piece as of the last change; Update compares it with piezaEnCursor to
        /// detect a new piece.
        /// </summary>
        public Pieza oldPiezaEnCursor;
        /// <summary>
        /// Panel origin on screen. It is assigned only in Draw, so Update reads the value from the
        /// previous Draw.
        /// </summary>
        Vector2 coordenadaGraficaDelPanel;
        /// <summary>
        /// Sine phase in radians for the aura alpha, advanced by velocidadParpadeo on each Draw.
        /// </summary>
        float opacidadAura;
        PanelDePiezas panel;
        /// <summary>
        /// Phase step per Draw, set in Update: 0.5 when the panel has no free space, falling to 0
        /// when it is fully free.
        /// </summary>
        float velocidadParpadeo;

        #endregion

        #region Constructor

        public Cursor(tiposDeCursor tipoCursor,
            int columnas, int filas,
            PanelDePiezas panel)
        {
            this.panel = panel;
            this.tipoCursor = tipoCursor;
            this.filas = filas;
            this.columnas = columnas;

            // Starting cell is column 2, row 7, before any limits are applied.
            posicionCursor.X = 2;
            posicionCursor.Y = 7;

            // The down-then-up pair runs MueveCursor's clamps silently to pull the start inside
            // this type's limits. With filas 12 and UnBloque, Y goes 7→8→7. If the row limit were
            // 7, the down move fails and the up move leaves Y at 6. For SeisBloques, X is clamped
            // to 0.
            MueveCursor(movimientosDelCursor.Abajo, false);
            MueveCursor(movimientosDelCursor.Arriba, false);

            piezaEnCursor = new Pieza();
            oldPiezaEnCursor = new Pieza();

            // Seeds the eased cursor position at the starting cell so the cursor does not slide in
            // from (0,0) on the first Update. Draw has not run yet, so coordenadaGraficaDelPanel
            // still holds its default here.
            coordenadaGraficaRetrasada.X = coordenadaGraficaDelPanel.X - Game1.ANCHO_CASILLA + (Game1.ANCHO_CASILLA * posicionCursor.X);
            coordenadaGraficaRetrasada.Y = (coordenadaGraficaDelPanel.Y - Game1.ANCHO_CASILLA + (Game1.ANCHO_CASILLA * posicionCursor.Y) - panel.escrolVertical);
        }

        #endregion

        #region Funciones

        ///
        /// Recoge el valor máximo que puede tener cada tipo de cursor
        ///
        public Vector2 LimitesSegunCursor(tiposDeCursor tipoCursor)
        {
            // Returns the largest allowed column (X) and row (Y) for posicionCursor, reduced by
            // one for each extra cell of width or height. With columnas 6 and filas 12: UnBloque
            // gives (5, 11), DosBloques (4, 11), CuatroBloques (4, 10).
            int maximoColumna = 0;
            int maximoFila = 0;
            switch (tipoCursor)
            {
                case tiposDeCursor.UnBloque:
                    maximoColumna = columnas - 1;
                    maximoFila = filas - 1;
                    break;

                case tiposDeCursor.DosBloques:
                    maximoColumna = columnas - 2;
                    maximoFila = filas - 1;
                    break;

                case tiposDeCursor.CuatroBloques:
                    maximoColumna = columnas - 2;
                    maximoFila = filas - 2;
                    break;

                // Only column 0 is allowed, so MueveCursor can never move this type sideways.
                case tiposDeCursor.SeisBloques:
                    maximoColumna = 0;
                    maximoFila = filas - 1;
                    break;

                case tiposDeCursor.UnBloqueMovil:
                    maximoColumna = columnas - 1;
                    maximoFila = filas - 1;
                    break;

                // Reached only by a value outside the enum, such as a cast integer. MueveCursor
                // and the constructor do not catch this exception.
                default:
                    throw new Exception("Tipo Cursor no programado " + tipoCursor);
            }
            return new Vector2(maximoColumna, maximoFila);
        }

        ///
        ///     Mueve el cursor respecto de los limites del panel y de la información del tipo de cursor
        ///
        public bool MueveCursor(movimientosDelCursor direccion, bool conSonido)
        {
            // Limits are read for the current tipoCursor on every call, so a change of cursor type
            // takes effect at the next move.
            int limiteDerecha = (int)LimitesSegunCursor(tipoCursor).X;
            int limiteAbajo = (int)LimitesSegunCursor(tipoCursor).Y;
            // Stays true unless the requested step is blocked at an edge; a blocked step also
            // cancels the sound.
            bool seHaMovido = true;

            switch (direccion)
            {
                case movimientosDelCursor.Arriba:
                    // The top limit is row 1, not 0, matching the clamp below.
                    if (posicionCursor.Y > 1)
                        posicionCursor.Y--;
                    else
                    {
                        conSonido = false;
                        seHaMovido = false;
                    }
                    break;

                case movimientosDelCursor.Abajo:
                    if (posicionCursor.Y < limiteAbajo)
                        posicionCursor.Y++;
                    else
                    {
                        conSonido = false;
                        seHaMovido = false;
                    }
                    break;

                case movimientosDelCursor.Izquierda:
                    if (posicionCursor.X > 0)
                        posicionCursor.X--;
                    else
                    {
                        conSonido = false;
                        seHaMovido = false;
                    }
                    break;

                case movimientosDelCursor.Derecha:
                    if (posicionCursor.X < limiteDerecha)
                        posicionCursor.X++;
                    else
                    {
                        conSonido = false;
                        seHaMovido = false;
                    }
                    break;
            }

            // Clamping after the switch also pulls back a position that was already outside the
            // limits. For example, with 6 columns, X 5 becomes 4 after tipoCursor changes from
            // UnBloque to DosBloques. In that case the move reports false even though the position
            // changed.
            posicionCursor.X = MathHelper.Clamp(posicionCursor.X, 0, limiteDerecha);
            posicionCursor.Y = MathHelper.Clamp(posicionCursor.Y, 1, limiteAbajo);

            if (conSonido)
            {
                panel.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.movimientoCursor);
            }
            return seHaMovido;
        }

        #endregion

        #region Actualizaciones

        ///
        /// Creación de funciones Lerp (mivimientos retrasados) que dependen de la ejecución cascada de las funciones previas
        ///
        public void Update()
        {
            // Blink speed falls as free space rises: 0% free gives 0.5, 50% gives 0.25 and 100%
            // gives 0. Draw adds this value to the aura phase.
            velocidadParpadeo = MathHelper.SmoothStep(0.5f, 0.0f, (panel.porcentageLibreDePanel / 100f));

            // Cell to pixel: one cell width is subtracted, so column 1 lands on the panel origin
            // and column 2 lands at panel X + ANCHO_CASILLA. Y also subtracts the panel's vertical
            // scroll.
            coordenadaGraficaReal.X = coordenadaGraficaDelPanel.X - Game1.ANCHO_CASILLA + (Game1.ANCHO_CASILLA * posicionCursor.X);
            coordenadaGraficaReal.Y = (coordenadaGraficaDelPanel.Y - Game1.ANCHO_CASILLA + (Game1.ANCHO_CASILLA * posicionCursor.Y) - panel.escrolVertical);

            //Lerp con aceleración para el cursor
            if (Vector2.Distance(coordenadaGraficaReal, coordenadaGraficaRetrasada) < 1f)
            {
                // Snapping within 1 pixel ends the easing; the fractional steps below would
                // otherwise only approach the target.
                coordenadaGraficaRetrasada = coordenadaGraficaReal;
            }
            else
            {
                // Each axis moves 1/6 of its remaining gap, so steps shrink near the target: a
                // 60-pixel gap moves 10, then about 8.3, and so on. The sign flips below set the
                // direction.
                float velocidadX = Math.Abs(coordenadaGraficaReal.X - coordenadaGraficaRetrasada.X) / 6f;
                float velocidadY = Math.Abs(coordenadaGraficaReal.Y - coordenadaGraficaRetrasada.Y) / 6f;
                if (coordenadaGraficaReal.X < coordenadaGraficaRetrasada.X)
                    velocidadX = -velocidadX;

                if (coordenadaGraficaReal.Y < coordenadaGraficaRetrasada.Y)
                    velocidadY = -velocidadY;

                coordenadaGraficaRetrasada.X += velocidadX;
                coordenadaGraficaRetrasada.Y += velocidadY;
            }

            // Mueve la pieza en cursor con velocidad aún más lenta, pues va dentro del cursor y pretende
            // mostrar el cambio del tipo de pieza en cursor antes de mover el cursor (para que el jugador
            // prevea el posible cambio de tipo)
            // El tipo de movimiento entre movimientos es el mismo que el movimiento del cursor, usado en
            // bucle en función de la variable velocidad
            if (Vector2.Distance(coordenadaGraficaReal, coordenadaGraficaRetrasadaPiezaEnCursor) < 1f)
            {
                coordenadaGraficaRetrasadaPiezaEnCursor = coordenadaGraficaReal;
            }
            else
            {
                // Same scheme with 1/12 steps: a 60-pixel gap moves only 5 at first, so the piece
                // lags behind the cursor.
                float velocidadX = Math.Abs(coordenadaGraficaReal.X - coordenadaGraficaRetrasadaPiezaEnCursor.X) / 12f;
                float velocidadY = Math.Abs(coordenadaGraficaReal.Y - coordenadaGraficaRetrasadaPiezaEnCursor.Y) / 12f;
                if (coordenadaGraficaReal.X < coordenadaGraficaRetrasadaPiezaEnCursor.X)
                    velocidadX = -velocidadX;

                if (coordenadaGraficaReal.Y < coordenadaGraficaRetrasadaPiezaEnCursor.Y)
                    velocidadY = -velocidadY;

                coordenadaGraficaRetrasadaPiezaEnCursor.X += velocidadX;
                coordenadaGraficaRetrasadaPiezaEnCursor.Y += velocidadY;
            }

            // Runs after the easing, so the (-12, +12) offset set here is what the next Draw
            // shows. Copying the new piece into oldPiezaEnCursor makes this fire once per change.
            if (oldPiezaEnCursor.CompareTo(piezaEnCursor) != 0)
            {
                coordenadaGraficaRetrasadaPiezaEnCursor = Vector2.Add(coordenadaGraficaReal, new Vector2(-12, +12));
                oldPiezaEnCursor.Copia(piezaEnCursor);
            }
        }

        ///
        /// Dibuja el cursor de las piezas en la coordenada retrasada, para que se mueva "animado"
        ///
        public void Draw(float escrolVertical, Vector2 coordenadaGraficaDelPanel)
        {
            // Stored for the next Update; the position drawn in this call was computed from the
            // previous origin.
            this.coordenadaGraficaDelPanel = coordenadaGraficaDelPanel;
            SpriteBatch sb = Game1.spriteBatch;
            DrawHelper drawHelper = Game1.drawHelper;
            // The phase advances once per Draw, so the blink rate is tied to the draw rate.
            opacidadAura += velocidadParpadeo;
            // Wraps the phase at 2π, one full sine cycle.
            if (opacidadAura > MathHelper.TwoPi)
            {
                opacidadAura = 0;
            }

            Color auraColor = new Color();

            // Aura colour is black for AI, the panel player's colour for local players, and
            // PlayerIndex.Two's colour for a remote player. Any other player type throws.
            switch (panel.tipoJugador)
            {
                case PanelDePiezas.TipoJugador.AI: 
                    auraColor = Color.Black;
                    break;
                case PanelDePiezas.TipoJugador.Local:
                case PanelDePiezas.TipoJugador.NetworkLocal:
                    auraColor = drawHelper.ColorSegunJugador(panel.playerIndex);
                    break;
                case PanelDePiezas.TipoJugador.NetworkRemoto:
                    auraColor = drawHelper.ColorSegunJugador(PlayerIndex.Two);
                    break;
                default:
                    throw new Exception(panel.tipoJugador.ToString());
            }

            // Maps sin from -1..1 to alpha 0..255. Phase 0 gives 127 after the byte cast, π/2
            // gives 255 and 3π/2 gives 0.
            auraColor.A = (byte)(((Math.Sin(opacidadAura) + 1) / 2) * 255);

            switch (tipoCursor)
            {
                // Each type draws its aura first and then the cursor sprite over it, both at the
                // same eased position.
                case tiposDeCursor.UnBloque:
                    sb.Draw(Game1.auraCursorUnBloque, coordenadaGraficaRetrasada, auraColor);
                    sb.Draw(Game1.cursorUnBloque, coordenadaGraficaRetrasada, Color.White);
                    // Only the single-block cursor shows a held piece. It is drawn from the slower
                    // piece position, together with a second cursor sprite offset by (24, -24). An
                    // empty piece adds nothing.
                    if (piezaEnCursor.tipoPieza != Pieza.tiposDePieza.Vacio)
                    {
                        drawHelper.DibujaPieza(
                            new Vector2(coordenadaGraficaRetrasadaPiezaEnCursor.X + 72f, coordenadaGraficaRetrasadaPiezaEnCursor.Y + 24f)
                        , piezaEnCursor, Color.White);                   
                        sb.Draw(Game1.cursorUnBloque, Vector2.Add(coordenadaGraficaRetrasadaPiezaEnCursor, new Vector2(24, -24)), Color.White);
                    }
                    break;

                case tiposDeCursor.UnBloqueMovil:
                    sb.Draw(Game1.auraCursorUnBloqueMovil, coordenadaGraficaRetrasada, auraColor);
                    sb.Draw(Game1.cursorUnBloqueMovil, coordenadaGraficaRetrasada, Color.White);
                    break;

                case tiposDeCursor.DosBloques:
                    sb.Draw(Game1.auraCursorDosBloques, coordenadaGraficaRetrasada, auraColor);
                    sb.Draw(Game1.cursorDosBloques, coordenadaGraficaRetrasada, Color.White);
                    break;

                case tiposDeCursor.CuatroBloques:
                    sb.Draw(Game1.auraCursorCuatroBloques, coordenadaGraficaRetrasada, auraColor);
                    sb.Draw(Game1.cursorCuatroBloques, coordenadaGraficaRetrasada, Color.White);
                    break;

                case tiposDeCursor.SeisBloques:
                    sb.Draw(Game1.auraCursorSeisBloques, coordenadaGraficaRetrasada, auraColor);
                    sb.Draw(Game1.cursorSeisBloques, coordenadaGraficaRetrasada, Color.White);
                    break;
            }
        }
        #endregion
    }
}
