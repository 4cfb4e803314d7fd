/*
 * Runs one player's board: a Pieza grid indexed [column, row] with row 0 at the top, a hidden
 * stack above it that feeds pieces into row 0, and a row of upcoming pieces that enters at the
 * bottom whenever the board scrolls up a cell. Each local or AI in-play frame takes queued input,
 * advances animations through the casillasCopy staging grid, applies gravity, detects matches for
 * tipoJuego, turns combos and chains into an attack and scrolls the board. A NetworkRemoto panel
 * only advances animation counters. Most local events are also queued on sistemaPaquetesRed, and
 * Draw clips the board to its own viewport and wraps sideways moves across the edges.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Another_Puzzle_LIVE.Juego.Network;
using Microsoft.Xna.Framework.GamerServices;
using Another_Puzzle_LIVE.Juego;
using Another_Puzzle_LIVE.Juego.Sistemas;

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// The virtual members (Update, UpdateJuegoEnCurso, UpdateIntro, CompruebaGameOver,
    /// CompruebaMomentoSerAtacado, Draw, Dispose) let a subclass replace one stage of the frame
    /// while the protected detection and gravity helpers stay shared.
    /// </summary>
    public class PanelDePiezas
    {
        // Estado del panel
        private const int filasCasillasDeArriba = 24;
        /// <summary>
        /// Frames of scroll pause added for each cell that starts vanishing in
        /// MarcaCasillasSeleccionadas and for each diamond that fires. Clearing four cells adds 4 ×
        /// 30 = 120 frames to tiempoDescuentoEscrolVertical, and the pauses of successive clears
        /// stack.
        /// </summary>
        private const int pausaPorBloque = 30;
        private const int pausaPorCadena = 30;
        /// <summary>
        /// Added to velocidadDeCaida on every falling frame, and the counter advances by the
        /// truncated speed. From rest the per-frame steps are 0, 1, 1, 2, 2, 3, …, so with 48-pixel
        /// cells the first cell of a fall takes 14 frames: the steps sum to 42 after 13 frames and
        /// to 49 after 14.
        /// </summary>
        public const float aceleracionDeCaida = 0.5f;
        /// <summary>
        /// Pixels per frame added to the counter of a swap, push or cursor-driven move. A move
        /// finishes when the counter reaches Game1.ANCHO_CASILLA, so with 48-pixel cells every such
        /// move lasts exactly 6 frames.
        /// </summary>
        public const int velocidadMovimientoCasillas = 8;
        /// <summary>
        /// Step per frame of the Desapareciendo counter, so a vanishing piece stays in that state
        /// for Pieza.tiempoFaseDesaparecimiento frames before UpdateCasillas settles it.
        /// </summary>
        public const int velocidadDesaparicionPieza = 1;
        /// <summary>
        /// Number of danger frames a full, settled board survives before GameOver.
        /// CompruebaGameOver compares cercaniaALaMuerte with this value times relacionMuerte (360),
        /// and Draw divides by the same product to shade the background. The chain and combo labels
        /// reuse it as an argument to creaCartel.
        /// </summary>
        private const int fotogramaAlQueMuero = 120;
        /// <summary>
        /// Danger grows by this amount on each danger frame and drops by one on each safe frame, so
        /// it builds three times faster than it fades: 40 danger frames (120 points) take 120 safe
        /// frames to clear.
        /// </summary>
        private const int relacionMuerte = 3;
        /// <summary>
        /// Side of the particle grid that a star explosion spawns per cleared cell: 8 × 8 = 64
        /// particles laid out 6 pixels apart.
        /// </summary>
        public const int numParticulasPorCuadro = 8;

        /// <summary>
        /// Derived once in the constructor from the Gamer type. It decides whether this panel reads
        /// the pad, runs the board logic itself, queues network messages and drives vibration.
        /// </summary>
        public TipoJugador tipoJugador;
        public EstadoJuegoRed estadoJuegoRed;

        // Casillas
        private Random randomDePiezas;
        /// <summary>
        /// casillas is the live board. casillasCopy is a staging grid: UpdateCasillas places there
        /// each piece that completes a move this frame, flagged with seleccionada, and copies it
        /// back after the scan. Both grids hold one distinct Pieza per cell from construction, and
        /// the code changes those objects in place with Copia and Vacia.
        /// </summary>
        public Pieza[,] casillas, casillasCopy;
        /// <summary>
        /// Hidden stack above the board, indexed [column, row] with filasCasillasDeArriba rows; its
        /// last row is the one adjacent to board row 0. GravedadCasillasDeArriba settles pieces
        /// toward that row, PasaDeCasillasDeArribaACasillas drops them into the board, and
        /// CorreLasPiezasParaArriba pushes the top board row into it.
        /// </summary>
        private Pieza[,] casillasDeArriba;
        /// <summary>
        /// Upcoming row that sits just below the last board row. Draw shows it greyed at row filas,
        /// and PasaNextCasillasACasillas copies its types into the bottom row on each one-cell
        /// scroll.
        /// </summary>
        public Pieza[] nextCasillas;
        /// <summary>
        /// Board size, fixed at construction. Every grid, the cursor and backupSeleccion are sized
        /// from these two values.
        /// </summary>
        public int columnas, filas;
        /// <summary>
        /// Screen position of the board, assigned at the start of every Draw. Labels and particles
        /// created during Update are placed from it, so they use the position of the previous draw.
        /// </summary>
        public Vector2 coordenadaGraficaDelPanel;

        //Juego
        protected Cursor.tiposDeCursor tipoCursor;
        /// <summary>
        /// Stored in ataqueEnPreparacion and passed to every encolaAtaque and calculaTotalBloques
        /// call, so the preview and the queued attack are computed with the same attack type.
        /// </summary>
        public Game1.tiposDeAtaque tipoAtaque;
        /// <summary>
        /// Sets both the minimum group size, through NumeroDeBloquesSegunJuego, and the search that
        /// CompruebaTipoDeJuego runs. A value not listed there throws.
        /// </summary>
        protected Game1.tiposDeJuego tipoJuego;
        /// <summary>
        /// A null value marks an AI player; otherwise the concrete Gamer type sets tipoJugador and
        /// playerIndex.
        /// </summary>
        public Gamer jugador;
        /// <summary>
        /// Identifier obtained from GamerID at construction and released by Dispose. It tags this
        /// panel's attacks and is the key passed to CuentaBloquesEntrantes.
        /// </summary>
        public byte gamerID;
        /// <summary>
        /// Unseeded generator for cosmetic particle values. It is kept apart from randomDePiezas so
        /// that drawing effects never consumes values from the seeded piece sequence.
        /// </summary>
        private Random ran = new Random();
        /// <summary>
        /// RellenaNextCasillas draws colours as enum values 1 through totalColores, and the same
        /// number is given to SistemaDeAtaques.
        /// </summary>
        protected int totalColores;
        /// <summary>
        /// Share of empty board area as an integer from 0 to 100, recomputed by calculaEspacioLibre
        /// during intro and play. It starts at 100.
        /// </summary>
        internal int porcentageLibreDePanel;
        /// <summary>
        /// Pad used for input and vibration. TipoJugadorSegunGamer sets it only for Local and
        /// NetworkLocal players.
        /// </summary>
        public PlayerIndex playerIndex;

        //Estado estado de la partida
        public enum EstadosDelPanel
        {
            /// <summary>
            /// The panel starts in Intro, and within this class only CompruebaGameOver changes the
            /// state, to GameOver. Update and Draw both switch on this value.
            /// </summary>
            Intro,
            JuegoEnCurso,
            GameOver,
            Ganador,
        }
        public EstadosDelPanel estadoDelPanel;

        // Escrolado vertical
        public float escrolVertical;
        /// <summary>
        /// Smoothed copy of escrolVertical. Draw eases it toward the real value, and it is used for
        /// drawing only when the panel is NetworkRemoto.
        /// </summary>
        private float escrolVerticalInterpolado;
        /// <summary>
        /// Base scroll speed in pixels per frame. EscrolVerticalHaciaArriba adds
        /// incrementoVelocidadEscrolHaciaArribaPorFotograma to it on every frame it scrolls, so
        /// after 1000 scrolling frames it is 0.1 + 1000 × 0.0002 = 0.3.
        /// </summary>
        public float velocidadEscrolVertical = 0.1f;
        /// <summary>
        /// Extra speed while the shoulder button is held. SubimosElPanel grows it up to 48 and
        /// YaNoSubimosElPanel decays it; it is added to the base speed on each scrolling frame but
        /// never folded into it.
        /// </summary>
        public float incrementoVelocidadEscrolVertical;
        public float incrementoVelocidadEscrolHaciaArribaPorFotograma = 0.0002f;
        /// <summary>
        /// Frames of scroll pause still owed. Each frame of EscrolVerticalHaciaArriba spends one of
        /// them instead of scrolling, clears add to the total, and SubimosElPanel sets it to zero.
        /// </summary>
        public int tiempoDescuentoEscrolVertical;

        //Estados de jugador
        public int temporalCadenas;
        /// <summary>
        /// Cells beyond the minimum group size, accumulated over the current reaction. Together
        /// with temporalCadenas it sizes the attack, and both are reset once no piece is falling or
        /// vanishing.
        /// </summary>
        public int temporalCombos;
        /// <summary>
        /// Cells selected in the latest detection pass, counted before diamonds are searched.
        /// </summary>
        private int bloquesHechos;
        public Estadisticas estadisticas;
        /// <summary>
        /// In-play frames, counted only in the two JuegoEnCurso update paths and converted to whole
        /// seconds at 60 frames per second.
        /// </summary>
        private int fotogramasJugados;
        /// <summary>
        /// Danger meter from 0 up to fotogramaAlQueMuero × relacionMuerte. It rises while the top
        /// row is full and the board is settled, sets the shading drawn by
        /// DibujaFondoDeMuerteEnElPanel, and is zeroed in both end states.
        /// </summary>
        internal int cercaniaALaMuerte;

        //Ataques
        public int bloquesQueRecibireDeMiEnemigo;
        /// <summary>
        /// Passed unchanged to every attack calculation and to every queued attack.
        /// </summary>
        public int multiplicadorAtaque;

        /// <summary>
        /// Scratch copy of all seleccionada flags, one bool per cell in column-major order (index x
        /// × filas + y). The connected-group searches use it to undo a flood fill that found too
        /// few cells.
        /// </summary>
        protected bool[] backupSeleccion;

        //Red
        internal SistemaPaquetesRed sistemaPaquetesRed;

        //Control
        public SistemaDeControl sistemaControl;

        //Gráficos + Entrada + SoundBank + Cursor
        protected DrawHelper drawHelper;
        private EntradaHelper entrada;
        internal SistemaSonido sistemaDeSonido;
        /// <summary>
        /// CursorActua reads posicionCursor as the top-left cell of the cursor's footprint.
        /// </summary>
        public Cursor cursor;

        //Sistema de partículas
        public SistemaDeParticulas sistemaDeParticulas;
        /// <summary>
        /// Floating combo and chain labels, updated every frame in Update and drawn in screen space
        /// after the board.
        /// </summary>
        private SistemaDeCartelicos sistemaDeCartelicos;

        //Sistema de ataques
        public Ataque ataqueEnPreparacion;
        /// <summary>
        /// Receives this panel's attacks through encolaAtaque, is given the board and the hidden
        /// stack in LanzaAtaque, and reports incoming blocks through CuentaBloquesEntrantes. It
        /// shares the ataqueEnPreparacion object with this panel.
        /// </summary>
        public SistemaDeAtaques sistemaDeAtaques;

        // Sistema de efectos de casillas y entorno
        public SistemaDeEfectosDeCasillas sistemaDeEfectosDeCasillas;

        // Puntuación
        internal Marcadores marcador;

        // Efecto Tembloroso
        private float incrementoGolpePorPieza = 0.05f;

        //Introducción de cada panel
        protected IntroDelPanel introDelPanel;

        //Introducción de cada panel
        private GameOverDelPanel gameOverDelPanel;
        private GanadorDelPanel ganadorDelPanel;

        //Control bools
        private bool HeMandadoMisEstadisticas;
        #region inicialización

        /// <summary>
        /// The order of steps matters. Every grid must hold a Pieza in each cell before the prefill
        /// loop, because RellenaNextCasillas reads the bottom board row and
        /// CorreLasPiezasParaArriba copies whole rows with Copia.
        /// </summary>
        public PanelDePiezas(
            int columnas,
            int filas,
            Cursor.tiposDeCursor tipoCursor,
            Game1.tiposDeAtaque tipoAtaque,
            Game1.tiposDeJuego tipoJuego,
            Gamer jugador,
            int totalColores,
            int seedRandomDePiezas,
            int multiplicadorAtaque,
            Marcadores marcador,
            Estadisticas estadisticas)
        {
            this.columnas = columnas;
            this.filas = filas;
            this.tipoCursor = tipoCursor;
            this.tipoAtaque = tipoAtaque;
            this.tipoJuego = tipoJuego;
            this.jugador = jugador;

            // Identidad de jugador
            this.tipoJugador = TipoJugadorSegunGamer(jugador);
            // The id must be released with GamerID.EliminaGamerID, which Dispose does.
            this.gamerID = GamerID.gamerID();

            // The generator is seeded, so two panels built with the same seed draw the same colour
            // sequence as long as they make the same calls in the same order.
            this.randomDePiezas = new Random(seedRandomDePiezas);

            // Datos de jugador
            this.multiplicadorAtaque = multiplicadorAtaque;
            this.totalColores = totalColores;
            this.porcentageLibreDePanel = 100;

            // Control del panel
            this.estadoDelPanel = EstadosDelPanel.Intro;

            // Introducción del panel
            this.introDelPanel = new IntroDelPanel(this);

            //Game Over del panel
            this.gameOverDelPanel = new GameOverDelPanel(this);
            this.ganadorDelPanel = new GanadorDelPanel(this);

            // Red
            this.sistemaPaquetesRed = new SistemaPaquetesRed(this);

            // Sistema de control
            this.sistemaControl = new SistemaDeControl(this);

            //Sistema de particulas
            this.sistemaDeParticulas = new SistemaDeParticulas();

            //Sistema de cartelicos
            this.sistemaDeCartelicos = new SistemaDeCartelicos();

            //Sistemas de ataque
            this.ataqueEnPreparacion = new Ataque(this.gamerID, 0, 0, 0, this.tipoAtaque);
            // The attack system gets the same seed as the pieces and the same ataqueEnPreparacion
            // object that this panel updates every frame.
            this.sistemaDeAtaques = new SistemaDeAtaques(totalColores, ataqueEnPreparacion, seedRandomDePiezas, this);

            // Sistemas de efectos de casillas y entornos
            this.sistemaDeEfectosDeCasillas = new SistemaDeEfectosDeCasillas(256);

            // Puntuacion del panel
            this.marcador = marcador;
            this.estadisticas = estadisticas;

            // Gráficos + Sonidos + Entrada + Cursor
            this.drawHelper = Game1.drawHelper;
            this.entrada = Game1.entrada;
            this.sistemaDeSonido = new SistemaSonido(Game1.soundBank, this);

            this.escrolVertical = 0;

            // Casillas
            this.casillas = new Pieza[this.columnas, this.filas];
            // The staging grid has the same shape as the board, so PasaACasillasCopy can use the
            // destination coordinates directly.
            this.casillasCopy = new Pieza[this.columnas, this.filas];
            this.casillasDeArriba = new Pieza[this.columnas, filasCasillasDeArriba];
            this.nextCasillas = new Pieza[this.columnas];

            //Cursor
            this.cursor = new Cursor(this.tipoCursor, this.columnas, this.filas, this);

            // Backup de selección
            this.backupSeleccion = new bool[this.columnas * this.filas];

            // Alojado de casillas y construcción del cursor
            for (int y = 0; y < this.filas; y++)
            {
                for (int x = 0; x < this.columnas; x++)
                {
                    // Each cell gets its own Pieza instance. Later code changes these objects in
                    // place, so two cells must never share one.
                    this.casillas[x, y] = new Pieza();
                    this.casillasCopy[x, y] = new Pieza();
                }
            }

            for (int y = 0; y < filasCasillasDeArriba; y++)
            {
                for (int x = 0; x < this.columnas; x++)
                {
                    this.casillasDeArriba[x, y] = new Pieza();
                }
            }

            for (int x = 0; x < this.columnas; x++)
            {
                this.nextCasillas[x] = new Pieza();
            }

            // Relleno de casillas
            for (int i = 0; i < 4; i++)
            {
                // Each of the four rounds draws a next row, shifts the board up one cell so that
                // row becomes the bottom row (which draws yet another next row), and moves the
                // cursor up with the board. After the loop the four bottom rows are filled.
                RellenaNextCasillas();
                this.CorreLasPiezasParaArriba();
                this.cursor.MueveCursor(Cursor.movimientosDelCursor.Arriba, false);
            }
            // Draws the next row once more, so the row shown under the board comes from this final
            // call.
            RellenaNextCasillas();

            // A new cursor replaces the one moved during the prefill, so play starts from the
            // Cursor constructor's starting position rather than four rows higher.
            this.cursor = new Cursor(this.tipoCursor, this.columnas, this.filas, this);
            
        }

        /// <summary>
        /// Releases what the constructor acquired outside this object: the attack system and the
        /// gamerID handed out by GamerID.
        /// </summary>
        public virtual void Dispose()
        {
            this.sistemaDeAtaques.Dispose();
            GamerID.EliminaGamerID(this.gamerID);
        }

        /// <summary>
        /// Maps the Gamer to a TipoJugador and, for local pads, sets playerIndex as a side effect.
        /// LocalNetworkGamer must be tested before NetworkGamer because in XNA it derives from
        /// NetworkGamer and would otherwise be taken for a remote player. SignedInGamer is a
        /// separate branch of the Gamer hierarchy, and any other Gamer type throws with the type
        /// name.
        /// </summary>
        private TipoJugador TipoJugadorSegunGamer(Gamer jugador)
        {
            if (jugador == null)
            {
                System.Diagnostics.Trace.WriteLine("AI detectada");
                return TipoJugador.AI;
            }
            else
            {
                Type tipoJugador = jugador.GetType();
                System.Diagnostics.Trace.WriteLine("Jugadot tipo " + tipoJugador.ToString());

                if (jugador is SignedInGamer)
                {
                    System.Diagnostics.Trace.WriteLine("Juego Local detectado");
                    playerIndex = (jugador as SignedInGamer).PlayerIndex;
                    return TipoJugador.Local;
                }
                else if (jugador is LocalNetworkGamer)
                {
                    System.Diagnostics.Trace.WriteLine("Juego en red detectado: Jugador local");
                    // A network player on this machine reads the pad of the profile it is signed
                    // in with.
                    playerIndex = (jugador as LocalNetworkGamer).SignedInGamer.PlayerIndex;
                    return TipoJugador.NetworkLocal;
                }
                else if (jugador is NetworkGamer)
                {
                    System.Diagnostics.Trace.WriteLine("Juego en red detectado: Jugador remoto");
                    return TipoJugador.NetworkRemoto;
                }
                throw new Exception(jugador.GetType().ToString());
            }
        }

        #endregion

        #region actualización
        /********************/
        /* PARTE DE LÓGICA  */
        /********************/

        /*******************/
        /* Movimientos     */
        /*******************/
        #region movimientos
        /// <summary>
        /// Comprueba si las coordenadas introducidas están dentro de los límites del panel
        /// </summary>
        /// <param name="x"> Coordenada X </param>
        /// <param name="y"> Coordenada Y </param>
        /// <returns> devuelve true si está dentro de los límites del panel o falso si no</returns>
        public Boolean DentroLimitesPanel(int x, int y)
        {
            // Valid cells are 0 ≤ x < columnas and 0 ≤ y < filas. The hidden stack and the next
            // row lie outside this range.
            if (x < 0 || x >= this.columnas || y < 0 || y >= this.filas)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Comprueba si la casilla hacia la que se mueve el cursor esta libre y si no habia nada, mueve el cursor
        /// </summary>
        /// <param name="direccion">Dirección de giro del cursor</param>
        /// <returns> Devuelve <b>true</b> si puede realizar el movimiento del cursor o <b>false</b> si no</returns>
        internal bool CursorActua(Cursor.direccionesDeGiro direccion)
        {
            // Applies a cursor action to the board and returns false when it is refused. No piece
            // moves here: each piece only gets a movement state with a zeroed counter, and
            // UpdateCasillas moves it once the counter reaches a full cell. When a moved cell is
            // empty, GravedadActua makes the stack above the cell that will be vacated sink at the
            // same time, so nothing is left floating.
            int x = (int)this.cursor.posicionCursor.X, y = (int)this.cursor.posicionCursor.Y;
            bool todoOk = true;

            Pieza piezaAux;

            switch (this.tipoCursor)
            {
                #region UnBloque
                // Un bloque
                case Cursor.tiposDeCursor.UnBloque:
                    // UnBloque exchanges the board piece with the piece held by the cursor by
                    // swapping references, so the cell now holds the former cursor piece. Its
                    // chain flag is cleared so that a match it makes is not scored as a chain.
                    if (!Pieza.CasillaBloqueada(x, y, this.casillas, this))
                    {
                        piezaAux = this.cursor.piezaEnCursor;
                        this.cursor.piezaEnCursor = this.casillas[x, y];
                        this.casillas[x, y] = piezaAux;
                        this.casillas[x, y].candidataACadena = false;
                        this.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.cursorActua);
                    }
                    else
                    {
                        todoOk = false;
                    }
                    break;
                #endregion

                #region DosBloques
                // Dos bloques
                case Cursor.tiposDeCursor.DosBloques:

                    // DosBloques swaps cells x and x+1 when both can move toward each other. An
                    // empty side makes the column above the other side sink. For example, if (x,
                    // y) is empty and (x+1, y) holds a piece, that piece slides left and the
                    // pieces stacked on it move down one cell at the same time. Moved pieces lose
                    // their chain flag.
                    if (this.CompruebaPosibilidadMovimiento(x, y, Pieza.estadosDePieza.MoviendoDerecha) && this.CompruebaPosibilidadMovimiento(x + 1, y, Pieza.estadosDePieza.MoviendoIzquierda))
                    {

                        this.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.cursorActua);

                        if (this.casillas[x, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                        {
                            this.EscribeEstadoPieza(x, y, this.casillas, Pieza.estadosDePieza.MoviendoDerecha);
                            this.casillas[x, y].candidataACadena = false;
                        }
                        else this.GravedadActua(x + 1, y, Pieza.estadosDePieza.MoviendoAbajo);

                        if (this.casillas[x + 1, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                        {
                            this.EscribeEstadoPieza(x + 1, y, this.casillas, Pieza.estadosDePieza.MoviendoIzquierda);
                            this.casillas[x + 1, y].candidataACadena = false;
                        }
                        else this.GravedadActua(x, y, Pieza.estadosDePieza.MoviendoAbajo);
                    }
                    else todoOk = false;
                    break;

                #endregion

                #region CuatroBloques

                    // Cuatro bloques
                case Cursor.tiposDeCursor.CuatroBloques:

                    // CuatroBloques rotates the 2×2 block whose top-left cell is (x, y). All four
                    // cells must be free to move along the clockwise cycle before either direction
                    // is allowed.
                    if (this.CompruebaPosibilidadMovimiento(x, y, Pieza.estadosDePieza.MoviendoDerecha) &&
                        this.CompruebaPosibilidadMovimiento(x + 1, y, Pieza.estadosDePieza.MoviendoAbajo) &&
                        this.CompruebaPosibilidadMovimiento(x + 1, y + 1, Pieza.estadosDePieza.MoviendoIzquierda) &&
                        this.CompruebaPosibilidadMovimiento(x, y + 1, Pieza.estadosDePieza.MoviendoseArriba))
                    {

                        this.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.cursorActua);

                        switch (direccion)
                        {
                            // Clockwise: top-left goes right, top-right down, bottom-right left,
                            // bottom-left up. Only an empty top-left needs gravity, because the
                            // top-right cell is then left empty and the column above it must sink.
                            case Cursor.direccionesDeGiro.AbajoHorarioA: // Abajo - horario / A

                                if (this.casillas[x, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x, y, this.casillas, Pieza.estadosDePieza.MoviendoDerecha);
                                    this.casillas[x, y].candidataACadena = false;
                                }
                                else this.GravedadActua(x + 1, y, Pieza.estadosDePieza.MoviendoAbajo);

                                if (this.casillas[x + 1, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x + 1, y, this.casillas, Pieza.estadosDePieza.MoviendoAbajo);
                                    this.casillas[x + 1, y].candidataACadena = false;
                                }

                                if (this.casillas[x + 1, y + 1].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x + 1, y + 1, this.casillas, Pieza.estadosDePieza.MoviendoIzquierda);
                                    this.casillas[x + 1, y + 1].candidataACadena = false;
                                }

                                if (this.casillas[x, y + 1].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x, y + 1, this.casillas, Pieza.estadosDePieza.MoviendoseArriba);
                                    this.casillas[x, y + 1].candidataACadena = false;
                                }

                                break;
                            // Counter-clockwise: top-left goes down, bottom-left right,
                            // bottom-right up, top-right left. Here an empty top-right leaves the
                            // top-left cell empty, so the column above x sinks.
                            case Cursor.direccionesDeGiro.DerechaAntihorarioB: // Derecha - antihorario - B

                                if (this.casillas[x, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x, y, this.casillas, Pieza.estadosDePieza.MoviendoAbajo);
                                    this.casillas[x, y].candidataACadena = false;
                                }

                                if (this.casillas[x, y + 1].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x, y + 1, this.casillas, Pieza.estadosDePieza.MoviendoDerecha);
                                    this.casillas[x, y + 1].candidataACadena = false;
                                }

                                if (this.casillas[x + 1, y + 1].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x + 1, y + 1, this.casillas, Pieza.estadosDePieza.MoviendoseArriba);
                                    this.casillas[x + 1, y + 1].candidataACadena = false;
                                }

                                if (this.casillas[x + 1, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x + 1, y, this.casillas, Pieza.estadosDePieza.MoviendoIzquierda);
                                    this.casillas[x + 1, y].candidataACadena = false;
                                }
                                else
                                    this.GravedadActua(x, y, Pieza.estadosDePieza.MoviendoAbajo);
                                break;
                            default:
                                break;
                        }

                    }
                    else todoOk = false;
                    break;

                #endregion

                #region SeisBloques

                // Seis bloques
                case Cursor.tiposDeCursor.SeisBloques:

                    // SeisBloques acts on the whole row starting at the cursor column. If any cell
                    // in that row is blocked, the action is refused at once and no sound plays.
                    for (int i = 0; i < this.columnas; i++)
                    {
                        if (Pieza.CasillaBloqueada(x + i, y, this.casillas, this))
                            return false;
                    }

                    this.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.cursorActua);

                    switch (direccion)
                    {
                        // Every piece in the row slides one column left, and UpdateCasillas wraps
                        // the leftmost piece to the right edge. An empty cell means its left
                        // neighbour will be left empty, so the column above that neighbour sinks;
                        // CoordenadaEnvuelta turns column -1 into columnas - 1.
                        case Cursor.direccionesDeGiro.AbajoHorarioA: // Hacia abajo

                            for (int i = 0; i < this.columnas; i++)
                            {
                                if (this.casillas[x + i, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x + i, y, this.casillas, Pieza.estadosDePieza.MoviendoIzquierda);
                                }
                                else this.GravedadActua(CoordenadaEnvuelta(x + i - 1), y, Pieza.estadosDePieza.MoviendoAbajo);
                            }
                            break;
                        // Mirror of the case above: pieces slide right, and an empty cell makes
                        // the column above its right neighbour sink, with column columnas wrapping
                        // to 0.
                        case Cursor.direccionesDeGiro.DerechaAntihorarioB: // Hacia arriba

                            for (int i = 0; i < this.columnas; i++)
                            {
                                if (this.casillas[x + i, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x + i, y, this.casillas, Pieza.estadosDePieza.MoviendoDerecha);
                                }
                                else
                                    this.GravedadActua(CoordenadaEnvuelta(x + i + 1), y, Pieza.estadosDePieza.MoviendoAbajo);
                            }
                            break;
                    }
                    break;

                #endregion

                #region UnBloqueMovil

                // Un bloque (con movimiento extra)
                case Cursor.tiposDeCursor.UnBloqueMovil:

                    // UnBloqueMovil carries one piece in four directions and moves the cursor
                    // along with it. The target cell must be on the board and free.
                    switch (direccion)
                    {
                            // Abajo
                        case Cursor.direccionesDeGiro.AbajoHorarioA:
                            // Down and up exchange the piece with its vertical neighbour without
                            // any gravity call, then the cursor follows.
                            if (this.DentroLimitesPanel(x, y + 1) && this.CompruebaPosibilidadMovimiento(x, y, Pieza.estadosDePieza.MoviendoAbajo))
                            {
                                this.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.cursorActua);
                                this.EscribeEstadoPieza(x, y, this.casillas, Pieza.estadosDePieza.MoviendoAbajo);
                                this.EscribeEstadoPieza(x, y + 1, this.casillas, Pieza.estadosDePieza.MoviendoseArriba);
                                this.cursor.MueveCursor(Cursor.movimientosDelCursor.Abajo, true);
                            }
                            else todoOk = false;
                            break;
                            // Arriba
                        case Cursor.direccionesDeGiro.ArribaY:
                            if (this.DentroLimitesPanel(x, y - 1) && this.CompruebaPosibilidadMovimiento(x, y, Pieza.estadosDePieza.MoviendoseArriba))
                            {
                                this.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.cursorActua);
                                this.EscribeEstadoPieza(x, y, this.casillas, Pieza.estadosDePieza.MoviendoseArriba);
                                this.EscribeEstadoPieza(x, y - 1, this.casillas, Pieza.estadosDePieza.MoviendoAbajo);
                                this.cursor.MueveCursor(Cursor.movimientosDelCursor.Arriba, true);

                            }
                            else todoOk = false;
                            break;

                            // Derecha
                        case Cursor.direccionesDeGiro.DerechaAntihorarioB:
                            // Right and left behave like a DosBloques swap between the cursor cell
                            // and its neighbour, with the same gravity rule for an empty side, and
                            // then the cursor follows the piece.
                            if (this.DentroLimitesPanel(x + 1, y) && this.CompruebaPosibilidadMovimiento(x, y, Pieza.estadosDePieza.MoviendoDerecha))
                            {
                                this.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.cursorActua);

                                if (this.casillas[x, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x, y, this.casillas, Pieza.estadosDePieza.MoviendoDerecha);
                                }
                                else this.GravedadActua(x + 1, y, Pieza.estadosDePieza.MoviendoAbajo);

                                if (this.casillas[x + 1, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x + 1, y, this.casillas, Pieza.estadosDePieza.MoviendoIzquierda);
                                }
                                else this.GravedadActua(x, y, Pieza.estadosDePieza.MoviendoAbajo);

                                this.cursor.MueveCursor(Cursor.movimientosDelCursor.Derecha, true);
                            }
                            else todoOk = false;
                            break;
                            // Izquierda
                        case Cursor.direccionesDeGiro.IzquierdaX: // IzquierdaX
                            if (this.DentroLimitesPanel(x - 1, y) && this.CompruebaPosibilidadMovimiento(x, y, Pieza.estadosDePieza.MoviendoIzquierda))
                            {
                                this.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.cursorActua);

                                if (this.casillas[x, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x, y, this.casillas, Pieza.estadosDePieza.MoviendoIzquierda);
                                }
                                else this.GravedadActua(x - 1, y, Pieza.estadosDePieza.MoviendoAbajo);

                                if (this.casillas[x - 1, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                {
                                    this.EscribeEstadoPieza(x - 1, y, this.casillas, Pieza.estadosDePieza.MoviendoDerecha);
                                }
                                else this.GravedadActua(x, y, Pieza.estadosDePieza.MoviendoAbajo);
                                this.cursor.MueveCursor(Cursor.movimientosDelCursor.Izquierda, true);
                            }
                            else todoOk = false;
                            break;
                    }
                    break;

                #endregion
            }
            // True when the action was accepted. For SeisBloques a blocked row has already
            // returned false before this point.
            return todoOk;
        }

        /// <summary>
        /// Comprueba si es posible que las piezas se muevan
        /// </summary>
        /// <param name="x"> Coordenada X de casilla </param>
        /// <param name="y"> Coordenada Y de casilla </param>
        /// <param name="estado"> Tipo de movimiento que se intenta llevar a cabo </param>
        /// <returns> en caso de que si retorna true en caso de que no false </returns>
        private bool CompruebaPosibilidadMovimiento(int x, int y, Pieza.estadosDePieza estado)
        {
            // The source cell must not be blocked. For a sideways or vertical move, the cell it
            // heads to must not be blocked either, although that cell may be empty or hold a
            // piece. Reposo, Desapareciendo and any other state throw.
            if (Pieza.CasillaBloqueada(x, y, this.casillas, this)) return false;
            switch (estado)
            {
                // A free fall also needs a piece in the source and an empty, unblocked cell below
                // it. Because this reads row y + 1, callers must pass y ≤ filas - 2, and Gravedad
                // starts its scan at filas - 2 for that reason.
                case Pieza.estadosDePieza.CaidaLibre:
                    if (Pieza.CasillaBloqueada(x, y + 1, this.casillas, this) || this.casillas[x, y + 1].tipoPieza != Pieza.tiposDePieza.Vacio || this.casillas[x, y].tipoPieza == Pieza.tiposDePieza.Vacio)
                        return false;
                    break;
                case Pieza.estadosDePieza.MoviendoAbajo:
                    if (Pieza.CasillaBloqueada(x, y + 1, this.casillas, this))
                        return false;
                    break;
                case Pieza.estadosDePieza.MoviendoseArriba:
                    if (Pieza.CasillaBloqueada(x, y - 1, this.casillas, this))
                        return false;
                    break;
                case Pieza.estadosDePieza.MoviendoIzquierda:
                    if (Pieza.CasillaBloqueada(x - 1, y, this.casillas, this))
                        return false;
                    break;
                case Pieza.estadosDePieza.MoviendoDerecha:
                    if (Pieza.CasillaBloqueada(x + 1, y, this.casillas, this))
                        return false;
                    break;
                default:
                    throw new Exception("Movimiento desconocido " + estado.ToString());
            }
            return true;
        }

        /// <summary>
        /// Escribe un estado en la pieza con las coordenadas introducidas
        /// </summary>
        /// <param name="x"> Posición X de la pieza</param>
        /// <param name="y"> Posición Y de la pieza</param>
        /// <param name="casillas"> Array de piezas </param>
        /// <param name="estado"> Estado que se va a escribir en la pieza </param>
        private void EscribeEstadoPieza(int x, int y, Pieza[,] casillas, Pieza.estadosDePieza estado)
        {
            // Only the counter is reset, not velocidadDeCaida, so a piece switched back to
            // CaidaLibre keeps its speed. GravedadActua copies the speed explicitly when pieces
            // must move together.
            casillas[x, y].contadorEstadoDePieza = 0;
            casillas[x, y].estadoPieza = estado;
        }
        #endregion

        /*******************/
        /* Deteccción de   */
        /* juego           */
        /*******************/
        #region deteccciónDeJuego

        /// <summary>
        /// Comprueba si la pieza introducida esta apta para hacer lineas
        /// </summary>
        /// <param name="pieza"> Pieza de la que se quiere saber si es apta para hacer líneas</param>
        /// <returns> Devuelve <b>true</b> o <b>false</b> </returns>
        protected bool EstaPiezaHaceLineas(Pieza pieza)
        {
            // Only the six plain colours can form groups, and only while their grey countdown is
            // at zero. Every other type returns false through the default branch, including the
            // timed and encapsulated colours.
            if (pieza.contadorPiezaGris > 0) return false;

            // comprueva si la pieza esta apta para hacer lineas
            switch (pieza.tipoPieza)
            {
                case Pieza.tiposDePieza.Verde:
                case Pieza.tiposDePieza.Roja:
                case Pieza.tiposDePieza.Azul:
                case Pieza.tiposDePieza.Amarilla:
                case Pieza.tiposDePieza.Cian:
                case Pieza.tiposDePieza.Rosa:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Busca lineas del tamaño determinado de pieza
        /// </summary>
        /// <param name="numBloques"> El número de bloques que se busca hacer lineas</param>
        /// <param name="casillas"> Array de piezas </param>
        protected void BuscaLineas(int numBloques, Pieza[,] casillas)
        {
            // Marks every straight run of numBloques equal plain pieces: first the vertical
            // windows, where y goes up to filas - numBloques so the window fits, then the
            // horizontal ones. Overlapping windows mark the same cells only once. A horizontal run
            // of five reds in TresEnLinea is matched by the windows at its first three positions
            // and selects all five cells, which CompruebaTipoDeJuego then counts as a combo of two
            // extra.
            for (int x = 0; x < this.columnas; x++)
            {
                for (int y = 0; y <= this.filas - numBloques; y++)
                {
                    this.BuscaLineasHelper(numBloques, x, y, 0, 1, casillas);
                }
            }

            for (int x = 0; x <= this.columnas - numBloques; x++)
            {
                for (int y = 0; y < this.filas; y++)
                {
                    this.BuscaLineasHelper(numBloques, x, y, 1, 0, casillas);
                }
            }
        }

        /// <summary>
        /// Función privada ayudante a BuscaLineas 
        /// </summary>
        /// <param name="numBloques">El número de bloques que se busca hacer lineas</param>
        /// <param name="x">Posición X de casilla de inicio de búsqueda</param>
        /// <param name="y">Posición Y de casilla de inicio de búsqueda</param>
        /// <param name="incX">Incremento de casilla en el eje X </param>
        /// <param name="incY">Incremento de casilla en el eje Y </param>
        /// <param name="casillas"> Array de piezas </param>
        private void BuscaLineasHelper(int numBloques, int x, int y, int incX, int incY, Pieza[,] casillas)
        {
            // Checks one window of numBloques cells starting at (x, y) and stepping by (incX,
            // incY). The first piece must be a plain colour, every cell must be unblocked and not
            // grey, and every type must equal the first; only then are all the cells marked.
            // Existing marks are never cleared here, so the results of several windows accumulate.
            if (!EstaPiezaHaceLineas(casillas[x, y])) return;

            for (int i = 0; i < numBloques; i++)
            {
                if (Pieza.CasillaBloqueada(x + i * incX, y + i * incY, casillas, this) || casillas[x + i * incX, y + i * incY].contadorPiezaGris > 0)
                    return;
            }

            for (int i = 1; i < numBloques; i++)
            {
                if (casillas[x, y].tipoPieza != casillas[x + i * incX, y + i * incY].tipoPieza)
                    return;
            }

            for (int i = 0; i < numBloques; i++)
            {
                casillas[x + i * incX, y + i * incY].seleccionada = true;
            }
        }

        /// <summary>
        /// Busca bloques del tamaño determinado de pieza
        /// </summary>
        /// <param name="ancho">Tamaño del ancho de búsqueda del bloque</param>
        /// <param name="alto">Tamaño del alto de búsqueda del bloque</param>
        /// <param name="casillas"> Array de piezas </param>
        protected void BuscaBloques(int ancho, int alto, Pieza[,] casillas)
        {
            // Marks every ancho × alto rectangle of a single plain colour. Windows start at each
            // position where the rectangle fits, and overlapping rectangles merge, so a 2 × 3 area
            // of one colour is found as two 2 × 2 windows and all six cells are selected.
            for (int x = 0; x <= this.columnas - ancho; x++)
            {
                for (int y = 0; y <= this.filas - alto; y++)
                {
                    this.BuscaBloquesHelper(x, y, ancho, alto, casillas);
                }
            }
        }

        /// <summary>
        /// Función privada ayudante a BuscaBloques 
        /// </summary>
        /// <param name="x">Casilla de inicio en el eje X</param>
        /// <param name="y">Casilla de inicio en el eje Y</param>
        /// <param name="ancho">Tamaño de la búsqueda del bloque en anchura</param>
        /// <param name="alto">Tamaño de la búsqueda del bloque en altura</param>
        /// <param name="casillas"> Array de piezas </param>
        private void BuscaBloquesHelper(int x, int y, int ancho, int alto, Pieza[,] casillas)
        {
            // Every cell must be unblocked, plain and not grey before the colours are compared, so
            // a rectangle containing any blocked or grey cell is skipped entirely.
            for (int j = 0; j < alto; j++)
            {
                for (int i = 0; i < ancho; i++)
                {
                    if (Pieza.CasillaBloqueada(x + i, y + j, casillas, this) ||
                        !EstaPiezaHaceLineas(casillas[x + i, y + j]) ||
                        casillas[x + i, y + j].contadorPiezaGris > 0)
                        return;
                }
            }

            for (int j = 0; j < alto; j++)
            {
                for (int i = 0; i < ancho; i++)
                {
                    if (casillas[x, y].tipoPieza != casillas[x + i, y + j].tipoPieza)
                        return;
                }
            }

            for (int j = 0; j < alto; j++)
            {
                for (int i = 0; i < ancho; i++)
                {
                    if (!casillas[x + i, y + j].seleccionada)
                        casillas[x + i, y + j].seleccionada = true;
                }
            }
        }

        /// <summary>
        /// Comprueba las casillas conectadas. Busca piezas conectadas del mismo tipo con un mínimo número de casillas conectadas
        /// </summary>
        /// <param name="numBloques">Numero mínimo de piezas conectadas para ser detectadas</param>
        /// <param name="casillas"> Array de piezas </param>
        protected void compruebaConectadas(int numBloques, Pieza[,] casillas, bool[] backupSeleccion)
        {
            // Flood-fills from every non-empty cell and keeps the group only if it has at least
            // numBloques cells. The selection is saved before each fill and restored when the
            // group is too small, so a rejected fill leaves earlier kept groups untouched. With
            // numBloques 3, a pair of blues counts 2 and is rolled back, while four connected
            // greens count 4 and stay selected.
            for (int x = 0; x < this.columnas; x++)
            {
                for (int y = 0; y < this.filas; y++)
                {
                    if (casillas[x, y].tipoPieza != Pieza.tiposDePieza.Vacio)
                    {
                        this.BackupCasillasSeleccionadas(casillas, backupSeleccion);
                        int contadorConectadas = 0;
                        // The fill skips cells that are already selected, so starting inside a
                        // group that was kept counts 0. The restore that follows writes back the
                        // same flags and changes nothing.
                        this.BuscaConectadasHelper(x, y, casillas, ref contadorConectadas);

                        if (contadorConectadas < numBloques)
                        {
                            this.RestoreCasillasSeleccionadas(casillas, backupSeleccion);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Busca casillas conectadas
        /// </summary>
        /// <param name="numBloques">Numero mínimo de casillas conectadas</param>
        /// <param name="tipoDePieza">Tipo de pieza que nos interesa buscar</param>
        /// <param name="casillas"> Array de piezas </param>
        protected void BuscaConectadas(int numBloques, Pieza.tiposDePieza tipoDePieza, Pieza[,] casillas, bool[] backupSeleccion)
        {
            // Same scheme restricted to one piece type. This is how diamonds, which
            // EstaPiezaHaceLineas rejects, can still be grouped. Grey cells of the searched type
            // are not joined.
            for (int x = 0; x < this.columnas; x++)
            {
                for (int y = 0; y < this.filas; y++)
                {
                    if (casillas[x, y].tipoPieza == tipoDePieza)
                    {
                        int contadorConectadas = 0;

                        this.BackupCasillasSeleccionadas(casillas, backupSeleccion);

                        this.BuscaConectadasHelper(x, y, tipoDePieza, casillas, ref contadorConectadas);

                        if (contadorConectadas < numBloques)
                        {
                            this.RestoreCasillasSeleccionadas(casillas, backupSeleccion);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Funcion privada ayudante de compruebaConectadas
        /// </summary>
        /// <param name="x">Coordenada de comienzo en X</param>
        /// <param name="y">Coordenada de comienzo en Y</param>
        /// <param name="casillas"> Array de piezas </param>
        private void BuscaConectadasHelper(int x, int y, Pieza[,] casillas, ref int contadorConectadas)
        {
            // Entry point of the untyped fill. The start cell must be unblocked, unselected and a
            // plain colour, and the fill then continues through the typed overload with the start
            // cell's own type.
            if (!Pieza.CasillaBloqueada(x, y, casillas, this) && !casillas[x, y].seleccionada && this.EstaPiezaHaceLineas(casillas[x, y]))
            {
                casillas[x, y].seleccionada = true;
                contadorConectadas++;

                this.BuscaConectadasAlrededor(x, y, casillas[x, y].tipoPieza, casillas, ref contadorConectadas);
            }
        }

        /// <summary>
        /// Funcion privada helper de BuscaConectadas
        /// </summary>
        /// <param name="x">Coordenada de comienzo en X</param>
        /// <param name="y">Coordenada de comienzo en Y</param>
        /// <param name="tipoDePieza">Tipo de pieza que estamos buscando</param>
        /// <param name="casillas"> Array de piezas </param>
        private void BuscaConectadasHelper(int x, int y, Pieza.tiposDePieza tipoDePieza, Pieza[,] casillas, ref int contadorConectadas)
        {
            // Each visited cell is marked before the recursion goes on, which prevents revisits
            // and keeps the recursion finite. The depth can reach the number of cells in the
            // group.
            if (!Pieza.CasillaBloqueada(x, y, casillas, this) && !casillas[x, y].seleccionada && casillas[x, y].tipoPieza == tipoDePieza && casillas[x, y].contadorPiezaGris == 0)
            {
                casillas[x, y].seleccionada = true;
                contadorConectadas++;

                this.BuscaConectadasAlrededor(x, y, casillas[x, y].tipoPieza, casillas, ref contadorConectadas);
            }
        }

        /// <summary>
        /// Tries the four orthogonal neighbours inside the board, filtering by type first. The
        /// typed helper then rejects neighbours that are blocked, already selected or grey.
        /// </summary>
        private void BuscaConectadasAlrededor(int x, int y, Pieza.tiposDePieza tipoPiezaBuscando, Pieza[,] casillas, ref int contadorConectadas)
        {
            if (this.DentroLimitesPanel(x, y - 1))
                if (casillas[x, y - 1].tipoPieza == tipoPiezaBuscando)
                    this.BuscaConectadasHelper(x, y - 1, tipoPiezaBuscando, casillas, ref contadorConectadas);
            if (this.DentroLimitesPanel(x, y + 1))
                if (casillas[x, y + 1].tipoPieza == tipoPiezaBuscando)
                    this.BuscaConectadasHelper(x, y + 1, tipoPiezaBuscando, casillas, ref contadorConectadas);
            if (this.DentroLimitesPanel(x - 1, y))
                if (casillas[x - 1, y].tipoPieza == tipoPiezaBuscando)
                    this.BuscaConectadasHelper(x - 1, y, tipoPiezaBuscando, casillas, ref contadorConectadas);
            if (this.DentroLimitesPanel(x + 1, y))
                if (casillas[x + 1, y].tipoPieza == tipoPiezaBuscando)
                    this.BuscaConectadasHelper(x + 1, y, tipoPiezaBuscando, casillas, ref contadorConectadas);
        }

        /// <summary>
        /// Cuenta las casillas seleccionadas que además son candidatas a cadena
        /// </summary>
        /// <param name="casillas"> Array de piezas </param>
        /// <returns> Número de casillas seleccionadas en cadena </returns>
        protected int SeleccionadasConCadena(Pieza[,] casillas)
        {
            // Counts the selected cells that still carry the chain flag. A non-zero count means
            // this match involves pieces that fell into a gap left by an earlier clear.
            int total = 0;
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].seleccionada && casillas[x, y].candidataACadena)
                        total++;
                }
            }
            return total;
        }

        /// <summary>
        /// Escribe el estado indicado en las casillas seleccionadas y suma la pausa al escrolado
        /// </summary>
        /// <param name="estado"> Estado que se escribe en las casillas </param>
        /// <param name="bloqueada"> Indica si la casilla queda bloqueada </param>
        /// <param name="tiempoDeDescuento"> Pausa del escrolado por cada casilla </param>
        /// <param name="casillas"> Array de piezas </param>
        protected void MarcaCasillasSeleccionadas(Pieza.estadosDePieza estado, bool bloqueada, int tiempoDeDescuento, Pieza[,] casillas)
        {
            // Puts every selected cell into the given state with a zeroed counter and clears its
            // mark. The pause is added once per cell, and for a panel that is not NetworkRemoto
            // one TiempoDescuento message is queued per cell. Five marked cells with a 30-frame
            // pause add 150 frames.
            for (int x = 0; x < columnas; x++)
            {
                for (int y = filas - 1; y >= 0; y--)
                {
                    if (casillas[x, y].seleccionada)
                    {
                        casillas[x, y].seleccionada = false;
                        casillas[x, y].estadoPieza = estado;
                        casillas[x, y].contadorEstadoDePieza = 0;
                        this.tiempoDescuentoEscrolVertical = this.tiempoDescuentoEscrolVertical + tiempoDeDescuento;
                        if (this.tipoJugador != TipoJugador.NetworkRemoto)
                            this.sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.TiempoDescuento);
                    }
                }
            }
        }

        /// <summary>
        /// Cuenta las casillas seleccionadas
        /// </summary>
        /// <param name="casillas"> Array de piezas </param>
        /// <returns> Número de casillas seleccionadas </returns>
        protected int CuentaSeleccionadas(Pieza[,] casillas)
        {
            int total = 0;
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].seleccionada)
                        total++;
                }
            }
            return total;
        }

        /// <summary>
        /// Guarda la selección actual de las casillas
        /// </summary>
        private void BackupCasillasSeleccionadas(Pieza[,] casillas, bool[] backupSeleccion)
        {
            // Stores the flags column by column. RestoreCasillasSeleccionadas walks the cells in
            // the same order, and the two loops must stay in step or flags land on the wrong
            // cells. backupSeleccion needs columnas × filas entries.
            int indice = 0;
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    backupSeleccion[indice++] = casillas[x, y].seleccionada;
                }
            }
        }

        /// <summary>
        /// Restaura la selección guardada de las casillas
        /// </summary>
        private void RestoreCasillasSeleccionadas(Pieza[,] casillas, bool[] backupSeleccion)
        {
            int indice = 0;
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    casillas[x, y].seleccionada = backupSeleccion[indice++];
                }
            }
        }

        #endregion

        /*******************/
        /* Actualización   */
        /*******************/
        #region actualización

        /*
         *  Composición
         *  Algoritmos llamados por el padre     
         */

        /// <summary>
        /// Actualización de game state
        /// </summary>
        public virtual void Update()
        {
            // Frame entry point. It runs the state-specific update, then the systems that run in
            // every state (score display, particles, labels, cell effects, sounds, vibration), so
            // effects that have already started still play out after GameOver.
            switch (estadoDelPanel)
            {
                // During play a remote panel gets the counter-only update, and every other player
                // type gets the full simulation.
                case PanelDePiezas.EstadosDelPanel.JuegoEnCurso:
                    if (tipoJugador != TipoJugador.NetworkRemoto)
                        UpdateJuegoEnCurso();
                    else
                        this.UpdateJuegoEnCursoRemoto();
                    break;
                case PanelDePiezas.EstadosDelPanel.Intro:
                    this.UpdateIntro();
                    break;
                case PanelDePiezas.EstadosDelPanel.GameOver:
                    this.UpdateGameOver();
                    break;
                case PanelDePiezas.EstadosDelPanel.Ganador:
                    this.UpdateGanador();
                    break;
            }

            // Puntuación
            marcador.ActualizaPuntos(this.estadisticas.puntos);

            // Partículas
            this.sistemaDeParticulas.Update();
            this.sistemaDeCartelicos.Update();

            // Sistema de efectos de casillas y entornos
            this.sistemaDeEfectosDeCasillas.Update();

            // Sonidos globales
            this.sistemaDeSonido.Update();
            // Per-cell sounds; remote panels skip them.
            this.ReproduceSonidosDeCasillas();

            // Vibración del mando
            UpdateVibracionMando();

            // sistemaPaquetesRed.Update runs last, after all of this frame's messages have been
            // queued, and only for a NetworkLocal panel.
            if (this.tipoJugador == TipoJugador.NetworkLocal)
                this.sistemaPaquetesRed.Update();
        }

        /// <summary>
        /// Full simulation of one in-play frame, in a fixed order. UpdateCasillas runs before
        /// ActivaCandidatasACadena, CreaExplosionesDePiezasDesaparecidas and
        /// CompruebaEfectoDeCaidita because all three read the estadoPiezaAnterior and
        /// tipoPiezaAnterior it records. Gravedad runs after it so cells emptied this frame let
        /// pieces fall at once. Matches are searched only after gravity, and attack handling
        /// follows the match that may have added combos or chains.
        /// </summary>
        protected virtual void UpdateJuegoEnCurso()
        {
            this.fotogramasJugados++;

            // Every step that reads or writes the grid runs while holding the lock on the casillas
            // array, so other code that locks the same array cannot see a half-updated board.
            // CompruebaGameOver runs after the lock is released.
            lock (this.casillas)
            {
                // IA
                if (tipoJugador != TipoJugador.NetworkRemoto)
                {
                    this.InputTecladoYMandos();
                    sistemaControl.Update();
                }

                // Comprobación del espacio libre
                porcentageLibreDePanel = this.calculaEspacioLibre();

                // Bombs and grey timers tick before pieces move, so a bomb that explodes turns its
                // neighbours into rock before this frame's animation step.
                this.UpdateBombasDeTiempo();
                this.UpdatePiezasGrises();

                // Casillas
                this.UpdateCasillas(this.casillas, aceleracionDeCaida, velocidadMovimientoCasillas, velocidadDesaparicionPieza);
                // Needs the previous states just written by UpdateCasillas to find the cells that
                // finished vanishing this frame.
                this.ActivaCandidatasACadena(this.casillas);

                // Partículas de las piezas
                this.CreaExplosionesDePiezasDesaparecidas();

                // Movimientos
                this.Gravedad();

                // Comprueba si las piezas son conectadas o son lineas
                this.CompruebaTipoDeJuego(this.casillas, this.backupSeleccion);

                // Refreshes the attack preview after detection, so the preview includes this
                // frame's combo or chain.
                this.ActualizaBloquesQueMandoAMiEnemigo();

                // Se comprueba el booleano para lanzar el ataque al enemigo
                this.CompruebaMomentoSerAtacado();

                // Efecto de tembloroso
                this.CompruebaEfectoTembleque();

                // Efecto de inercia de caída
                this.CompruebaEfectoDeCaidita();

                // Medio camino con el cursor
                this.cursor.Update();

                this.EscrolVerticalHaciaArriba();
            }

            // Comprueba si continua el juego
            this.CompruebaGameOver();
        }

        /// <summary>
        /// For a remote player no input, gravity or matching runs here. The counters advance for
        /// smooth drawing, the attack preview is refreshed, the top row can still shake and the
        /// danger meter still moves, but CompruebaGameOver never switches a remote panel to
        /// GameOver.
        /// </summary>
        private void UpdateJuegoEnCursoRemoto()
        {
            this.fotogramasJugados++;

            porcentageLibreDePanel = this.calculaEspacioLibre();

            UpdateCasillasRemoto(this.casillas, aceleracionDeCaida, velocidadMovimientoCasillas, velocidadDesaparicionPieza);

            this.ActualizaBloquesQueMandoAMiEnemigo();
            this.CompruebaEfectoTembleque();

            this.cursor.Update();

            this.EscrolVerticalHaciaArriba();

            // Comprueba si continua el juego
            this.CompruebaGameOver();
        }

        /// <summary>
        /// During the intro the player can already queue input and move the cursor, and the
        /// free-space figure stays current, but no pieces move.
        /// </summary>
        protected virtual void UpdateIntro()
        {
            if (tipoJugador != PanelDePiezas.TipoJugador.NetworkRemoto)
            {
                this.InputTecladoYMandos();
                sistemaControl.Update();
            }
            
            introDelPanel.Update();

            this.porcentageLibreDePanel = this.calculaEspacioLibre();

            this.cursor.Update();
        }

        /// <summary>
        /// Zeroing the meter every frame clears the danger shading. HeMandadoMisEstadisticas is
        /// shared with UpdateGanador, so the statistics message is queued only once in total, by
        /// whichever end state runs first.
        /// </summary>
        private void UpdateGameOver()
        {
            // Ninguna muerte cerca
            cercaniaALaMuerte = 0;
            gameOverDelPanel.Update();

            if (!HeMandadoMisEstadisticas)
            {
                sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.Estadisticas);
                HeMandadoMisEstadisticas = true;
            }
        }

        private void UpdateGanador()
        {
            // Ninguna muerte cerca
            cercaniaALaMuerte = 0;
            // Same bookkeeping as UpdateGameOver, for the winning state.
            ganadorDelPanel.Update();

            if (!HeMandadoMisEstadisticas)
            {
                sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.Estadisticas);
                HeMandadoMisEstadisticas = true;
            }
        }

        /// <summary>
        /// Comprueba si tenemos el game over
        /// </summary>
        protected virtual void CompruebaGameOver()
        {
            // The board is in danger when every column has a piece in row 0 and nothing is
            // swapping, shifting or falling; vanishing pieces do not stop the meter. Each danger
            // frame adds relacionMuerte and each other frame removes one, so 120 danger frames in
            // a row (3 × 120 = 360) end the game and GameOver is queued on sistemaPaquetesRed.
            bool piezasTocandoTecho = true;
            for (int i = 0; i < columnas; i++)
                if (casillas[i, 0].tipoPieza == Pieza.tiposDePieza.Vacio)
                    piezasTocandoTecho = false;

            // Sólo si hay piezas tocando el techo hay posibilidad de morir
            if (piezasTocandoTecho && PanelEstaEstable(casillas)) this.cercaniaALaMuerte += relacionMuerte;
            else if(cercaniaALaMuerte > 0) this.cercaniaALaMuerte--;

            // Si estamos muertos, vamos al game over
            if (cercaniaALaMuerte >= (fotogramaAlQueMuero *relacionMuerte) && tipoJugador != TipoJugador.NetworkRemoto)
            {
                estadoDelPanel = EstadosDelPanel.GameOver;
                cercaniaALaMuerte = 0;
                // Diseminamos el game over
                if (tipoJugador != TipoJugador.NetworkRemoto)
                    this.sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.GameOver);
            }
        }

        /// <summary>
        /// Comprueba si hay que lanzar el efecto de caida en el momento de caida
        /// </summary>
        protected void CompruebaEfectoDeCaidita()
        {
            // For each column, finds the topmost cell that stopped falling this frame (previous
            // state CaidaLibre, current state something else). It starts one landing effect for
            // the whole column, at row 0, with strength v²/30 for 15 frames; a landing speed of 12
            // gives 144 / 30 = 4.8. The same values are queued for the network, and the break
            // limits this to one effect per column per frame.
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].estadoPieza != Pieza.estadosDePieza.CaidaLibre && casillas[x, y].estadoPiezaAnterior == Pieza.estadosDePieza.CaidaLibre)
                    {
                        this.sistemaDeEfectosDeCasillas.creaEfecto(x,0,SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.InerciaDeCaida,(float)Math.Pow(casillas[x, y].velocidadDeCaida, 2) / 30f, 15);
                        sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.EfectoCaidita, x, 0, (float)Math.Pow(casillas[x, y].velocidadDeCaida, 2) / 30f, 15);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Comprueba si hay que lanzar el efecto de tembloroso
        /// </summary>
        protected void CompruebaEfectoTembleque()
        {
            // Every frame, each column whose row-0 piece is resting gets a 30-frame shake at row
            // -1. The effect is therefore started again on every frame the condition holds.
            for (int x = 0; x < columnas; x++)
            {
                if (casillas[x, 0].tipoPieza != Pieza.tiposDePieza.Vacio && casillas[x, 0].estadoPieza == Pieza.estadosDePieza.Reposo)
                {
                    this.sistemaDeEfectosDeCasillas.creaEfecto(x, -1, SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.Tembleque, 1, 30);
                }
            }
        }

        /// <summary>
        /// Places the combo number at the first selected cell found by scanning rows from the top,
        /// left to right within each row, and queues the same cell and number for a non-remote
        /// panel. It must run while the match is still selected, before MarcaCasillasSeleccionadas
        /// clears the marks; with nothing selected no label appears.
        /// </summary>
        private void CartelDeCombo(int combo)
        {
            for (int y = 0; y < filas; y++)
            {
                for (int x = 0; x < columnas; x++)
                {
                    if (casillas[x, y].seleccionada)
                    {
                        CartelDeCombo(x, y, combo);
                        if(tipoJugador != PanelDePiezas.TipoJugador.NetworkRemoto)
                            this.sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.CartelCombo, x, y, combo);
                        return;
                    }
                }
            }
        }

        public void CartelDeCombo(int x, int y, int combo)
        {
            // The label is placed at the cell's pixel position plus 24 on both axes, and
            // escrolVertical is not subtracted.
            sistemaDeCartelicos.creaCartel(new Vector2(coordenadaGraficaDelPanel.X + x * Game1.ANCHO_CASILLA + 24, coordenadaGraficaDelPanel.Y + y * Game1.ANCHO_CASILLA + 24), new Vector2(0, -1), 0.98f, fotogramaAlQueMuero, 0.25f, 0.75f, Game1.cartelicoAzul, System.Convert.ToString(combo));
        }

        private void CartelDeCadena(int cadena)
        {
            for (int y = 0; y < filas; y++)
            {
                for (int x = 0; x < columnas; x++)
                {
                    if (casillas[x, y].seleccionada)
                    {
                        CartelDeCadena(x, y, cadena);
                        if(this.tipoJugador != TipoJugador.NetworkRemoto)
                            this.sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.CartelCadena, x, y, cadena);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Chain labels show the count prefixed with X, so a third link reads X3. They use a
        /// vertical velocity of -2.25 instead of the combo label's -1, and the red label texture.
        /// </summary>
        public void CartelDeCadena(int x, int y, int cadena)
        {
            sistemaDeCartelicos.creaCartel(
                new Vector2(coordenadaGraficaDelPanel.X + x * Game1.ANCHO_CASILLA + 24, coordenadaGraficaDelPanel.Y + y * Game1.ANCHO_CASILLA + 24), 
                new Vector2(0, -2.25f), 0.98f, fotogramaAlQueMuero, 0.25f, 0.75f, Game1.cartelicoRojo, 
                "X" + Convert.ToString(cadena));
        }

        /// <summary>
        /// Comprobacion de si todas las casillas del panel están con movimiento: falso
        /// </summary>
        protected bool PanelEnReposoAbsoluto()
        {
            // Stricter than PanelEstaEstable, because a vanishing piece also counts as not at
            // rest.
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].estadoPieza != Pieza.estadosDePieza.Reposo)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Comprobación de si existen piezas desapareciendo
        /// </summary>
        /// <returns> Devuelve true si encuentra desapariciones en el bucle </returns>
        protected bool HayPiezasDesapareciendo()
        {
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].estadoPieza == Pieza.estadosDePieza.Desapareciendo)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Comprueba el momento en el que el ataque es lanzado
        /// </summary>
        protected virtual void CompruebaMomentoSerAtacado()
        {
            // Attacks are exchanged only between reactions. While any piece is vanishing or
            // falling, combos and chains keep accumulating and nothing is sent. Once the board is
            // calm, LanzaAtaque receives the grids, this panel's own attack is queued if the
            // reaction earned one, and the accumulators reset. A single five-cell clear in
            // TresEnLinea leaves temporalCombos 2 and temporalCadenas 1, so an attack is queued; a
            // plain three-cell clear queues nothing.
            if (this.PanelHaciendoPiezas(this.casillas))
                return;

            // Si estamos recibiendo ataques, que paren y esperen para atacarme
            this.sistemaDeAtaques.LanzaAtaque(this.gamerID, this.casillasDeArriba, 
                                              this.casillas, this.columnas, this.filas);

            // Si el booleano temporalcombos tiene un valor valido se crea el bloque de ataque
            if (temporalCombos > 0 || this.temporalCadenas > 1)
            {
                this.sistemaDeAtaques.encolaAtaque(this.gamerID, temporalCombos, temporalCadenas, tipoAtaque, multiplicadorAtaque);
            }

            if (this.temporalCadenas > 1)
            {
                // Only real chains, with two or more links, are added to the statistics.
                this.estadisticas.AñadeCadena(temporalCadenas);
            }

            // Se resetean los combos y la cadena y la variable temporal que conforman el ataque
            this.temporalCombos = 0;
            // The chain counter rests at 1, the value of a single clear, so the first chained
            // clear raises it to 2.
            this.temporalCadenas = 1;
            this.ataqueEnPreparacion.totalBloques = 0;
        }

        /// <summary>
        /// Minimum group size for each game type. DosPorDos returns 4 so that CompruebaTipoDeJuego
        /// can take its square root for a 2 × 2 search. Unknown types throw.
        /// </summary>
        protected int NumeroDeBloquesSegunJuego(Game1.tiposDeJuego tipoJuego)
        {
            switch (tipoJuego)
            {
                // Dos
                case Game1.tiposDeJuego.DosConnectadas:
                    return 2;

                // Tres
                case Game1.tiposDeJuego.TresEnLinea:
                case Game1.tiposDeJuego.TresConectadas:
                    return 3;

                // Cuatro
                case Game1.tiposDeJuego.CuatroEnLinea:
                case Game1.tiposDeJuego.CuatroConectadas:
                case Game1.tiposDeJuego.DosPorDos:
                    return 4;

                // Cinco
                case Game1.tiposDeJuego.CincoEnLinea:
                case Game1.tiposDeJuego.CincoConectadas:
                    return 5;

                // Seis
                case Game1.tiposDeJuego.SeisEnLinea:
                    return 6;
                default:
                    throw new Exception("Tipo de juego desconocido " + tipoJuego); 
            }
        }

        /// <summary>
        /// True when no cell is swapping, shifting or falling. Resting and vanishing cells are
        /// allowed, so new matches can be found while an earlier one is still vanishing.
        /// </summary>
        protected bool PanelEstaEstable(Pieza[,] casillas)
        {
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    switch (casillas[x, y].estadoPieza)
                    {
                        case Pieza.estadosDePieza.MoviendoAbajo:
                        case Pieza.estadosDePieza.MoviendoIzquierda:
                        case Pieza.estadosDePieza.MoviendoDerecha:
                        case Pieza.estadosDePieza.MoviendoseArriba:
                        case Pieza.estadosDePieza.CaidaLibre:
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A reaction is in progress while any piece is vanishing or falling. Cursor swaps alone do
        /// not delay the attack exchange.
        /// </summary>
        private bool PanelHaciendoPiezas(Pieza[,] casillas)
        {
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    switch (casillas[x, y].estadoPieza)
                    {
                        case Pieza.estadosDePieza.Desapareciendo:
                        case Pieza.estadosDePieza.CaidaLibre:
                            return true;
                    }
                }
            }
            return false;
        }

        protected bool PanelConPiezasHaciendoEsto(Pieza.estadosDePieza estadoPieza, Pieza[,] casillas)
        {
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].estadoPieza == estadoPieza)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Compruebas las línes según el tipo de juego
        /// </summary>
        protected void CompruebaTipoDeJuego(Pieza[,] casillas, bool[] backupSeleccion)
        {
            // Sólo busca por nuevos bloques cuando el panel está en reposo
            if (!this.PanelEstaEstable(casillas)) return;

            // Runs the match search for tipoJuego and turns its selection into score, labels,
            // sounds, chain and combo counters, side destruction and vanishing states, then
            // handles diamonds separately. The selection flags fix the order: everything that
            // needs the matched cells runs before MarcaCasillasSeleccionadas clears them, and the
            // diamond search relies on that cleared grid.
            int numBloques = this.NumeroDeBloquesSegunJuego(this.tipoJuego);

            switch (this.tipoJuego)
            {
                // DosConnectadas uses the line search: with numBloques 2, any pair of adjacent
                // equal pieces forms a line, vertical or horizontal.
                case Game1.tiposDeJuego.DosConnectadas:
                case Game1.tiposDeJuego.TresEnLinea:
                case Game1.tiposDeJuego.CuatroEnLinea:
                case Game1.tiposDeJuego.CincoEnLinea:
                case Game1.tiposDeJuego.SeisEnLinea:
                    this.BuscaLineas(numBloques, casillas);
                    break;

                case Game1.tiposDeJuego.TresConectadas:
                case Game1.tiposDeJuego.CuatroConectadas:
                case Game1.tiposDeJuego.CincoConectadas:
                    this.compruebaConectadas(numBloques, casillas, backupSeleccion);
                    break;

                case Game1.tiposDeJuego.DosPorDos:
                    this.BuscaBloques((int)Math.Sqrt(numBloques), (int)Math.Sqrt(numBloques), casillas);
                    break;

                default: 
                    throw new Exception("Tipo de juego no programado " + this.tipoJuego);
            }

            // Counted before the diamond search, so diamonds never add to the score, the combos or
            // the labels.
            this.bloquesHechos = this.CuentaSeleccionadas(casillas);

            // Comprobación de la recompensa de las cadenas
            if (this.SeleccionadasConCadena(casillas) > 0)
            {
                // The chain rises by one link per detection pass, however many groups the pass
                // finds. If pieces that fell after a clear form two groups at once, the count
                // still rises by only one.
                this.temporalCadenas++;

                this.CartelDeCadena(this.temporalCadenas);
                
                // Sonido de caden
                this.sistemaDeSonido.ReproduceSonidoCadena(this.temporalCadenas);

                // ... y para cada cadena mensaje de voz
                Game1.vozRobot.MensajesCadena(this.temporalCadenas, this);
            }

            // Comprobación de la recompensa del combo
            if (this.bloquesHechos > numBloques)
            {
                // Cells beyond the minimum count as combo, even when they come from separate
                // groups. Two separate three-lines cleared in one pass in TresEnLinea give 6
                // cells, which adds 3 to temporalCombos and shows a label of 6.
                temporalCombos = temporalCombos + (bloquesHechos - numBloques);
                this.CartelDeCombo(bloquesHechos);
                estadisticas.AñadeCombo(bloquesHechos);
                // Sonido de combo
                this.sistemaDeSonido.ReproduceSonidoCombo(bloquesHechos);
            }

            // Añadimos los puntos
            if (this.bloquesHechos > 0)
            {
                // The score grows with the cube of the chain. Four cells give 4 points at chain 1,
                // 4 × 8 = 32 at chain 2 and 4 × 27 = 108 at chain 3.
                int puntos = bloquesHechos * Convert.ToInt32(Math.Pow(this.temporalCadenas, 3));
                estadisticas.AumentaPuntos(puntos);
                this.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.piezasDetectadas);
            }

            // Previo al marcado de desaparición
            this.DestruyeAlrededorSeleccion(casillas);

            // Descuento del tiempo
            if (this.bloquesHechos > 0)
            {
                // Any clear makes every unblocked timed piece on the board start vanishing. When
                // that phase ends, UpdateCasillas lowers the piece's count by one and changes its
                // type only when the count reaches zero.
                this.DescuentaUnoALasPiezasTemporizadas(casillas);
            }

            // Se marcan las casillas que desaparecen y se reordena el escrolado vertical
            this.MarcaCasillasSeleccionadas(Pieza.estadosDePieza.Desapareciendo, true, pausaPorBloque, casillas);

            // Busqueda de diamantes
            this.BuscaConectadas(4, Pieza.tiposDePieza.Diamante, casillas, backupSeleccion);

            // Comprobación de los diamantes
            int numeroTotalDeDiamante = this.CuentaSeleccionadas(casillas);

            // Each kept diamond group has at least four cells, so this is true exactly when at
            // least one group of four or more connected diamonds exists.
            if (numeroTotalDeDiamante >= 4)
                this.DestruyeAlrededorDiamantes(pausaPorBloque, casillas);
        }

        /// <summary>
        /// Recomputes the size of the attack built so far, for display, or sets it to zero when
        /// nothing is pending. The incoming count is polled only for non-remote panels.
        /// </summary>
        public void ActualizaBloquesQueMandoAMiEnemigo()
        {
            if (temporalCombos > 0 || temporalCadenas > 1)
            {
                int cantidadDeBloques = this.sistemaDeAtaques.calculaTotalBloques(this.temporalCombos, this.temporalCadenas, this.multiplicadorAtaque, this.tipoAtaque);
                this.ataqueEnPreparacion.totalBloques = cantidadDeBloques;
            }
            else this.ataqueEnPreparacion.totalBloques = 0;

            if (tipoJugador != TipoJugador.NetworkRemoto)
                this.bloquesQueRecibireDeMiEnemigo = this.sistemaDeAtaques.CuentaBloquesEntrantes(this.gamerID);
        }
        
        /// <summary>
        /// Destruye a los lados de las piezas seleccionadas
        /// </summary>
        /// <param name="pausaPorBloque"> Valor del escrolado para destruir la pieza</param>
        /// <param name="casillas"> Array de piezas </param>
        protected void DestruyeAlrededorDiamantes(int pausaPorBloque, Pieza[,] casillas)
        {
            // Walks the diamonds left selected by BuscaConectadas and clears each mark after use.
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].seleccionada)
                    {
                        this.DestruyeAlrededorDiamantesEstaCasilla(x, y, casillas, pausaPorBloque);
                        casillas[x, y].seleccionada = false;
                    }
                }
            }
        }

        /// <summary>
        /// Matched cells break the rocks, ice and encapsulated pieces next to them. This must run
        /// while the matched cells are still selected.
        /// </summary>
        protected void DestruyeAlrededorSeleccion(Pieza[,] casillas)
        {
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].seleccionada)
                    {
                        this.DestruyeAlrededorEstaCasilla(x, y, casillas);
                    }
                }
            }
        }

        /// <summary>
        /// Comprueba todas las piezas del panel y si son del tipo de pieza temporizada, resta uno al total
        /// </summary>
        protected void DescuentaUnoALasPiezasTemporizadas(Pieza[,] casillas)
        {
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    // Blocked timed pieces are skipped and keep their count.
                    if (!Pieza.CasillaBloqueada(x, y, casillas, this))
                    {
                        switch (casillas[x, y].tipoPieza)
                        {
                            case Pieza.tiposDePieza.VerdeTemporizada:
                            case Pieza.tiposDePieza.RojaTemporizada:
                            case Pieza.tiposDePieza.AzulTemporizada:
                            case Pieza.tiposDePieza.AmarillaTemporizada:
                            case Pieza.tiposDePieza.CianTemporizada:
                            case Pieza.tiposDePieza.RosaTemporizada:
                                EscribeEstadoPieza(x, y,casillas, Pieza.estadosDePieza.Desapareciendo);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Comprueba la pieza de alrededor para ver si hay que destruirla o no
        /// </summary>
        /// <param name="x"> Coordenada de la casilla en X </param>
        /// <param name="y"> Coordenada de la casilla en Y </param>
        /// <param name="casillas"> Array de piezas </param>
        protected void DestruyeAlrededorEstaCasilla(int x, int y, Pieza[,] casillas)
        {
            // Each in-board, unblocked orthogonal neighbour whose type
            // hayQueDestruirEstaPiezaDeAlrededor accepts starts vanishing. A rock touching two
            // matched cells is written twice, and the second write only resets its counter to zero
            // again.
            if (this.DentroLimitesPanel(x - 1, y) && !Pieza.CasillaBloqueada(x - 1, y, casillas, this))
            {
                if (hayQueDestruirEstaPiezaDeAlrededor(casillas[x - 1, y]))
                {
                    this.EscribeEstadoPieza(x - 1, y, casillas, Pieza.estadosDePieza.Desapareciendo);
                }
            }
            if (this.DentroLimitesPanel(x + 1, y) && !Pieza.CasillaBloqueada(x + 1, y, casillas, this))
            {
                if (hayQueDestruirEstaPiezaDeAlrededor(casillas[x + 1, y]))
                {
                    this.EscribeEstadoPieza(x + 1, y, casillas, Pieza.estadosDePieza.Desapareciendo);
                }
            }
            if (this.DentroLimitesPanel(x, y - 1) && !Pieza.CasillaBloqueada(x, y - 1, casillas, this))
            {
                if (hayQueDestruirEstaPiezaDeAlrededor(casillas[x, y - 1]))
                {
                    this.EscribeEstadoPieza(x, y - 1, casillas, Pieza.estadosDePieza.Desapareciendo);
                }
            }
            if (this.DentroLimitesPanel(x, y + 1) && !Pieza.CasillaBloqueada(x, y + 1, casillas, this))
            {
                if (hayQueDestruirEstaPiezaDeAlrededor(casillas[x, y + 1]))
                {
                    this.EscribeEstadoPieza(x, y + 1, casillas, Pieza.estadosDePieza.Desapareciendo);
                }
            }
        }

        /// <summary>
        /// Destruye todas las piezas alrededor de los diamantes
        /// </summary>
        /// <param name="x"> Coordenada de la casilla en X </param>
        /// <param name="y"> Coordenada de la casilla en Y </param>
        /// <param name="casillas"> Array de piezas </param>
        /// <param name="tiempoDescuento"> Tiempo que descontará al escrolado </param>
        private void DestruyeAlrededorDiamantesEstaCasilla(int x, int y, Pieza[,] casillas, int tiempoDescuento)
        {
            // A diamond in a kept group destroys every non-empty, non-diamond, unblocked
            // neighbour, whatever its type. The diamond itself vanishes, adding the pause and a
            // network message, only when it destroyed at least one neighbour. A diamond surrounded
            // only by diamonds, empty cells or blocked cells stays in place.
            Pieza.tiposDePieza tipoDiamante = Pieza.tiposDePieza.Diamante;

            bool diamantesDetectados = false;

            if (this.DentroLimitesPanel(x - 1, y) && !Pieza.CasillaBloqueada(x - 1, y, casillas, this))
            {
                if (casillas[x - 1, y].tipoPieza != Pieza.tiposDePieza.Vacio && casillas[x - 1, y].tipoPieza != tipoDiamante)
                {
                    this.EscribeEstadoPieza(x - 1, y, casillas, Pieza.estadosDePieza.Desapareciendo);
                    diamantesDetectados = true;
                }
            }
            if (this.DentroLimitesPanel(x + 1, y) && !Pieza.CasillaBloqueada(x + 1, y, casillas, this))
            {
                if (casillas[x + 1, y].tipoPieza != Pieza.tiposDePieza.Vacio && casillas[x + 1, y].tipoPieza != tipoDiamante)
                {
                    this.EscribeEstadoPieza(x + 1, y, casillas, Pieza.estadosDePieza.Desapareciendo);
                    diamantesDetectados = true;
                }
            }
            if (this.DentroLimitesPanel(x, y - 1) && !Pieza.CasillaBloqueada(x, y - 1, casillas, this))
            {
                if (casillas[x, y - 1].tipoPieza != Pieza.tiposDePieza.Vacio && casillas[x, y - 1].tipoPieza != tipoDiamante)
                {
                    this.EscribeEstadoPieza(x, y - 1, casillas, Pieza.estadosDePieza.Desapareciendo);
                    diamantesDetectados = true;
                }
            }
            if (this.DentroLimitesPanel(x, y + 1) && !Pieza.CasillaBloqueada(x, y + 1, casillas, this))
            {
                if (casillas[x, y + 1].tipoPieza != Pieza.tiposDePieza.Vacio && casillas[x, y + 1].tipoPieza != tipoDiamante)
                {
                    this.EscribeEstadoPieza(x, y + 1, casillas, Pieza.estadosDePieza.Desapareciendo);
                    diamantesDetectados = true;
                }
            }
            if (diamantesDetectados)
            {
                this.EscribeEstadoPieza(x, y, casillas, Pieza.estadosDePieza.Desapareciendo);
                this.tiempoDescuentoEscrolVertical = tiempoDescuentoEscrolVertical + tiempoDescuento;
                if(this.tipoJugador != TipoJugador.NetworkRemoto)
                    this.sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.TiempoDescuento);
            }
        }

        /// <summary>
        /// Types that break when a matched piece touches them: the two rock types and the six
        /// encapsulated colours. When their vanish ends, UpdateCasillas gives them the type
        /// returned by drawHelper.PiezaSiguiente.
        /// </summary>
        private bool hayQueDestruirEstaPiezaDeAlrededor(Pieza pieza)
        {
            switch (pieza.tipoPieza)
            {
                case Pieza.tiposDePieza.RocaNormal:
                case Pieza.tiposDePieza.VerdeEncapsulada:
                case Pieza.tiposDePieza.RojaEncapsulada:
                case Pieza.tiposDePieza.AzulEncapsulada:
                case Pieza.tiposDePieza.AmarillaEncapsulada:
                case Pieza.tiposDePieza.CianEncapsulada:
                case Pieza.tiposDePieza.RosaEncapsulada:
                case Pieza.tiposDePieza.RocaHielo:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Lanza la inercia del escrolado, la escrola hacia arriba y comprueba si hay que escrolar hacia arriba un cuadro entero
        /// </summary>
        protected void EscrolVerticalHaciaArriba()
        {
            // While a pause is owed, the frame only spends one pause frame. Otherwise the scroll
            // grows while it is below one cell and the base speed keeps rising. The full-row shift
            // waits for a stable board, so escrolVertical may sit at or just above one cell until
            // pieces stop moving. Starting at 0.1 with +0.0002 per frame, a 48-pixel cell takes
            // 355 frames, since 0.1n + 0.0001n(n - 1) first reaches 48 at n = 355.
            if (tiempoDescuentoEscrolVertical > 0)
            {
                tiempoDescuentoEscrolVertical--;
            }
            else
            {
                // A remote panel still counts down its pause but never scrolls by itself.
                if(this.tipoJugador == TipoJugador.NetworkRemoto)
                    return;

                if (escrolVertical < Game1.ANCHO_CASILLA)
                {
                    this.escrolVertical += (this.velocidadEscrolVertical + this.incrementoVelocidadEscrolVertical);
                    this.velocidadEscrolVertical += this.incrementoVelocidadEscrolHaciaArribaPorFotograma;
                }
                
                if (!PanelEstaEstable(casillas)) 
                    return; 

                if (this.escrolVertical >= Game1.ANCHO_CASILLA)
                {
                    // Both the row shift and the new scroll value are queued for the network
                    // together.
                    this.EscrolVerticalHaciaArribaUnCuadroEntero();
                    this.sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.EscrollUnCuadroEntero);
                    this.sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.EscrolVertical);
                }
            }
        }

        /// <summary>
        /// One cell is subtracted rather than zeroing the scroll, so any overshoot is kept and the
        /// board continues from where it was. The cursor moves up one row with the pieces, passing
        /// false as the constructor's prefill does.
        /// </summary>
        internal virtual void EscrolVerticalHaciaArribaUnCuadroEntero()
        {
            this.escrolVertical = this.escrolVertical - Game1.ANCHO_CASILLA;
            this.CorreLasPiezasParaArriba();
            this.cursor.MueveCursor(Cursor.movimientosDelCursor.Arriba, false);
        }

        private bool SePuedeHacerEscrol()
        {
            for (int x = 0; x < columnas; x++)
            {
                if (Pieza.CasillaBloqueada(x, 0, casillas, this))
                    return false;
            }
            return true;
        }

        #endregion

        /*******************/
        /* Gravedad        */
        /*******************/
        #region gravedades

        /// <summary>
        /// Busca todas las piezas y comprueba si hay que hacerlas caer
        /// </summary>
        protected void Gravedad()
        {
            // Comprueba los trocitos... y los manda hacia abajo
            for (int x = 0; x < columnas; x++)
            {
                // For each column, scans upward from the second-lowest row and starts a fall at
                // the lowest piece with an empty, unblocked cell below it. GravedadActua then puts
                // the unbroken stack above that piece into CaidaLibre with the same speed and
                // counter. The break leaves any higher, separate stack for a later frame. With
                // pieces in rows 3 to 6 over an empty row 7, the piece in row 6 starts falling and
                // rows 5, 4 and 3 fall with it.
                for (int y = filas - 2; y >= 0; y--)
                {
                    if (this.CompruebaPosibilidadMovimiento(x, y, Pieza.estadosDePieza.CaidaLibre))
                    {
                        EscribeEstadoPieza(x, y, casillas, Pieza.estadosDePieza.CaidaLibre);
                        this.GravedadActua(x, y, Pieza.estadosDePieza.CaidaLibre);
                        break;
                    }
                }
            }
            // Afterwards the hidden stack settles, and then its lowest row may drop into row 0
            // wherever space has opened.
            this.GravedadCasillasDeArriba();
            this.PasaDeCasillasDeArribaACasillas();
        }

        /// <summary>
        /// Comprueba si en la fila de arriba del panel hay pieszas y si las puede mover las mueve 
        /// </summary>
        private void MuevePiezasFilaCero()
        {
            if (!this.PanelEnReposoAbsoluto())
                return;

            int fila = 0;
            for (int x = 0; x < columnas; x++)
            {
                if (this.casillas[x, fila].tipoPieza != Pieza.tiposDePieza.Vacio && this.casillas[x, fila].estadoPieza == Pieza.estadosDePieza.Reposo)
                {
                    if (x < columnas - 1 && this.casillas[x + 1, fila].tipoPieza == Pieza.tiposDePieza.Vacio && !Pieza.CasillaBloqueada(x + 1, fila, this.casillas, this))
                    {
                        EscribeEstadoPieza(x, fila, casillas, Pieza.estadosDePieza.MoviendoDerecha);
                    }
                    else if (x > 0 && this.casillas[x - 1, fila].tipoPieza == Pieza.tiposDePieza.Vacio && !Pieza.CasillaBloqueada(x - 1, fila, this.casillas, this))
                    {
                        EscribeEstadoPieza(x, fila, casillas, Pieza.estadosDePieza.MoviendoIzquierda);
                    }
                }
            }

        }

        /// <summary>
        /// Función para reordenar la casilla de arriba del todo para que siempre queden las casillas ordenadas a la derecha
        /// </summary>
        private void ReordenaCasillasDeArriba()
        {
            // Fila de arriba de todo
            int fila = filasCasillasDeArriba - 1;
            // Runs after every one-row shift. For each column whose hidden row next to the board
            // holds a piece, it scans rows 11 down to 0. Wherever both the hidden cell and the
            // board cell with the same indices are empty, it exchanges that hidden cell with the
            // occupied one, putting a new Pieza built from the occupied cell into the empty slot.
            for (int x = 0; x < columnas; x++)
            {
                // Si detecta una pieza en la casilla
                if (this.casillasDeArriba[x, fila].tipoPieza != Pieza.tiposDePieza.Vacio)
                {
                    for (int i = (filasCasillasDeArriba / 2) - 1; i >= 0; i--)
                    {
                        for (int j = 0; j < columnas; j++)
                        {
                            // Lo mira todo mirando que si el panel a ordenar de arriba tiene un vacio y está lleno, hacemos el cambio de valores
                            if (this.casillas[j, i].tipoPieza == Pieza.tiposDePieza.Vacio && this.casillasDeArriba[j, i].tipoPieza == Pieza.tiposDePieza.Vacio)
                            {
                                Pieza supAux = new Pieza(this.casillasDeArriba[x, fila]);
                                this.casillasDeArriba[x, fila] = this.casillasDeArriba[j, i];
                                this.casillasDeArriba[j, i] = supAux;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Comprueba el movimiento de caída de los da inerciapiezas de casillas de arriba
        /// </summary>
        private void PasaDeCasillasDeArribaACasillas()
        {
            // sup is the lowest row of casillasDeArriba, the row right above row 0 of the panel.
            int fila = 0, sup = filasCasillasDeArriba - 1;

            // Moves a piece from the hidden row next to the board into row 0 of its column when
            // that cell is empty and unblocked. Only the type, the timed count and the grey
            // countdown are carried over, with speed zero. If the cell below is free, the piece
            // starts falling; if the piece below is already falling, the new piece takes its
            // speed, counter and chain flag so the two fall as one stack. Reading row 1 requires
            // filas ≥ 2.
            for (int x = 0; x < columnas; x++)
            {
                //Algoritmo para evitar la caida de casillas dobles cuando hace un movimiento con el cursor dos bloques simultaneos
                if (this.casillas[x, fila].tipoPieza == Pieza.tiposDePieza.Vacio && !Pieza.CasillaBloqueada(x, fila, this.casillas, this) &&
                    this.casillasDeArriba[x, sup].tipoPieza != Pieza.tiposDePieza.Vacio)
                {
                    this.casillas[x, fila].Vacia();
                    this.casillas[x, fila].tipoPieza = this.casillasDeArriba[x, sup].tipoPieza;
                    this.casillas[x, fila].numeroDePiezaTemporizada = this.casillasDeArriba[x, sup].numeroDePiezaTemporizada;
                    this.casillas[x, fila].contadorPiezaGris = this.casillasDeArriba[x, sup].contadorPiezaGris;
                    this.casillas[x, fila].velocidadDeCaida = 0;
                    this.casillasDeArriba[x, sup].Vacia();
                    if (casillas[x, fila + 1].tipoPieza == Pieza.tiposDePieza.Vacio && !Pieza.CasillaBloqueada(x, fila + 1, casillas, this))
                        EscribeEstadoPieza(x, fila, casillas, Pieza.estadosDePieza.CaidaLibre);

                    if (casillas[x, fila + 1].estadoPieza == Pieza.estadosDePieza.CaidaLibre)
                    {
                        EscribeEstadoPieza(x, fila, casillas, Pieza.estadosDePieza.CaidaLibre);
                        casillas[x, fila].velocidadDeCaida = casillas[x, fila + 1].velocidadDeCaida;
                        casillas[x, fila].contadorEstadoDePieza = casillas[x, fila + 1].contadorEstadoDePieza;
                        casillas[x, fila].candidataACadena = casillas[x, fila + 1].candidataACadena;
                    }
                }
            }
        }

        /// <summary>
        /// Comprueba el movimiento de caída de las piezas cuando le llega el mensaje o el movimiento registrado
        /// </summary>
        private void GravedadCasillasDeArriba()
        {
            // Reordena el panel de arriba
            bool seHaMovido;
            // Lets every hidden piece drop into empty cells below it, repeating full sweeps until
            // one sweep moves nothing, so the stack settles completely within a single frame.
            // Because the scan goes upward from the second-lowest row, a stack slides down one row
            // per sweep. A lone piece in row 0 above 23 empty rows needs 23 sweeps, plus a final
            // sweep that finds nothing.
            do
            {
                seHaMovido = false;
                for (int x = 0; x < columnas; x++)
                {
                    for (int y = filasCasillasDeArriba - 2; y >= 0; y--)
                    {
                        if (this.casillasDeArriba[x, y].tipoPieza != Pieza.tiposDePieza.Vacio && this.casillasDeArriba[x, y + 1].tipoPieza == Pieza.tiposDePieza.Vacio)
                        {
                            this.casillasDeArriba[x, y + 1].Copia(this.casillasDeArriba[x, y]);
                            this.casillasDeArriba[x, y].Vacia();
                            seHaMovido = true;
                        }
                    }
                }
            } while (seHaMovido);
        }

        /// <summary>
        /// Comprueba que la pieza tiene que caer
        /// </summary>
        private void GravedadActua(int x, int y, Pieza.estadosDePieza estado)
        {
            // Walks up from the row above (x, y) while the cells are unblocked and occupied. Each
            // piece gets the state plus the speed and counter of (x, y), so the whole stack moves
            // in step with the cell below it. When (x, y) is empty, as in the cursor cases, the
            // copied values come from that empty cell. The walk stops at the first empty or
            // blocked cell, so a gap separates stacks.
            for (int i = y - 1; i >= 0; i--)
            {
                if (Pieza.CasillaBloqueada(x, i, casillas, this))
                    break;

                if (casillas[x, i].tipoPieza != Pieza.tiposDePieza.Vacio)
                {
                    EscribeEstadoPieza(x, i, casillas, estado);
                    casillas[x, i].velocidadDeCaida = casillas[x, y].velocidadDeCaida;
                    casillas[x, i].contadorEstadoDePieza = casillas[x, y].contadorEstadoDePieza;
                }
                else
                {
                    break;
                }
            }
        }

        #endregion

        /*****************/
        /* Actualización */
        /*****************/
        #region actualizaciónDatos
        /// <summary>
        /// Comprueba todas las casillas de las piezas y las mueve dependiendo de su estado
        /// </summary>
        /// <param name="aceleracionDeCaida"> Número en float de la aceleración de caída de las piezas</param>
        /// <param name="velocidadMovimientoCasillas"> Entero de la velocidad de movimiento de las piezas</param>
        /// <param name="velocidadDesaparicionPieza"> Entero de la velocidad de desaparición de las piezas</param>
        protected void UpdateCasillas(Pieza[,] casillas, float aceleracionDeCaida, int velocidadMovimientoCasillas, int velocidadDesaparicionPieza)
        {
            // Advances every piece's animation by one frame and applies the moves that reach a
            // full cell. A completed move empties its source cell immediately, and the piece waits
            // in casillasCopy until the scan ends. Remote panels use UpdateCasillasRemoto instead.
            if (this.tipoJugador == TipoJugador.NetworkRemoto)
                return;

            // Taken before any piece changes this frame, so every cell sees the same stability
            // value.
            Boolean panelEnReposo = PanelEstaEstable(casillas);

            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    // Later steps in the frame compare against these previous values to detect a
                    // landing, a finished vanish or a piece that has just exploded.
                    casillas[x, y].estadoPiezaAnterior = casillas[x, y].estadoPieza;
                    casillas[x, y].tipoPiezaAnterior = casillas[x, y].tipoPieza;

                    switch (casillas[x, y].estadoPieza)
                    {
                        // A resting piece has its speed and counter zeroed. Because
                        // estadoPiezaAnterior was just set to the current state, the chain flag is
                        // cleared whenever the board was stable at the start of the frame. A piece
                        // that lands this frame keeps its flag until this branch runs in a later
                        // frame, so this frame's match check can still see it.
                        case Pieza.estadosDePieza.Reposo:
                            casillas[x, y].velocidadDeCaida = 0;
                            casillas[x, y].contadorEstadoDePieza = 0;

                            // Estas listo para entrar en cadena?
                            if (panelEnReposo && casillas[x, y].estadoPiezaAnterior == Pieza.estadosDePieza.Reposo)
                                casillas[x, y].candidataACadena = false;

                            break;

                        // Caida de casillas
                        case Pieza.estadosDePieza.CaidaLibre:
                            // The speed is capped at one cell per frame, so a falling piece never
                            // skips over a cell.
                            casillas[x, y].velocidadDeCaida = casillas[x, y].velocidadDeCaida + aceleracionDeCaida;

                            // Velocidad máxima de caida es 48 px por ciclo
                            if (casillas[x, y].velocidadDeCaida > Game1.ANCHO_CASILLA)
                                casillas[x, y].velocidadDeCaida = Game1.ANCHO_CASILLA;

                            casillas[x, y].contadorEstadoDePieza = casillas[x, y].contadorEstadoDePieza + (int)casillas[x, y].velocidadDeCaida;

                            if ((this.tipoJugador == TipoJugador.NetworkRemoto) ||
                                casillas[x, y].contadorEstadoDePieza < Game1.ANCHO_CASILLA)
                                continue;
                            // The overshoot is kept rather than zeroed, so a piece that keeps
                            // falling continues smoothly into the next cell. For example, a
                            // counter of 53 with 48-pixel cells leaves 5.
                            casillas[x, y].contadorEstadoDePieza = casillas[x, y].contadorEstadoDePieza - Game1.ANCHO_CASILLA;
                            casillas[x, y].estadoPieza = Pieza.estadosDePieza.Reposo;
                            this.PasaACasillasCopy(x, y, x, y + 1);
                            break;

                        // Movimiento hacia abajo
                        case Pieza.estadosDePieza.MoviendoAbajo:
                            casillas[x, y].contadorEstadoDePieza = casillas[x, y].contadorEstadoDePieza + velocidadMovimientoCasillas;
                            if ((casillas[x, y].contadorEstadoDePieza < Game1.ANCHO_CASILLA) ||
                                (this.tipoJugador == TipoJugador.NetworkRemoto))
                                continue;
                            // Swaps and shifts end exactly on the cell, with the counter and the
                            // speed reset.
                            casillas[x, y].contadorEstadoDePieza = 0;
                            casillas[x, y].velocidadDeCaida = 0;
                            casillas[x, y].estadoPieza = Pieza.estadosDePieza.Reposo;
                            this.PasaACasillasCopy(x, y, x, y + 1);
                            break;

                        // Movimiento hacia la izquierda
                        case Pieza.estadosDePieza.MoviendoIzquierda:
                            casillas[x, y].contadorEstadoDePieza = casillas[x, y].contadorEstadoDePieza + velocidadMovimientoCasillas;
                            if ((casillas[x, y].contadorEstadoDePieza < Game1.ANCHO_CASILLA) ||
                                (this.tipoJugador == TipoJugador.NetworkRemoto))
                                continue;
                            casillas[x, y].contadorEstadoDePieza = 0;
                            casillas[x, y].velocidadDeCaida = 0;
                            casillas[x, y].estadoPieza = Pieza.estadosDePieza.Reposo;

                            // Horizontal moves wrap: a piece in column 0 moving left lands in
                            // column columnas - 1, which matches the wrapped gravity in
                            // CursorActua and the edge columns drawn by Draw.
                            if (x > 0)
                                this.PasaACasillasCopy(x, y, x - 1, y);
                            else
                                this.PasaACasillasCopy(x, y, x + (columnas - 1), y);
                            break;
                        // Movimiento hacia la derecha
                        case Pieza.estadosDePieza.MoviendoDerecha:
                            casillas[x, y].contadorEstadoDePieza = casillas[x, y].contadorEstadoDePieza + velocidadMovimientoCasillas;
                            if ((casillas[x, y].contadorEstadoDePieza < Game1.ANCHO_CASILLA) ||
                                (this.tipoJugador == TipoJugador.NetworkRemoto))
                                continue;
                            casillas[x, y].contadorEstadoDePieza = 0;
                            casillas[x, y].velocidadDeCaida = 0;
                            casillas[x, y].estadoPieza = Pieza.estadosDePieza.Reposo;
                            // At the right edge, the piece lands in column 0.
                            if (x < columnas - 1)
                                this.PasaACasillasCopy(x, y, x + 1, y);
                            else
                                this.PasaACasillasCopy(x, y, x - (columnas - 1), y);
                            break;

                        // Casilla desaparecida
                        case Pieza.estadosDePieza.Desapareciendo:
                            // A vanishing piece stays in its cell. When the phase ends, it returns
                            // to rest in place and its type is rewritten below.
                            casillas[x, y].contadorEstadoDePieza = casillas[x, y].contadorEstadoDePieza + velocidadDesaparicionPieza;
                            if (casillas[x, y].contadorEstadoDePieza < Pieza.tiempoFaseDesaparecimiento ||
                                (this.tipoJugador == TipoJugador.NetworkRemoto))
                                continue;
                            casillas[x, y].contadorEstadoDePieza = 0;
                            casillas[x, y].velocidadDeCaida = 0;
                            casillas[x, y].estadoPieza =
                                Pieza.estadosDePieza.Reposo;

                            // Cada vez que una pieza temporizada desaparece, se descuenta su temporizador
                            switch (casillas[x, y].tipoPieza)
                            {
                                case Pieza.tiposDePieza.VerdeTemporizada:
                                case Pieza.tiposDePieza.RojaTemporizada:
                                case Pieza.tiposDePieza.AzulTemporizada:
                                case Pieza.tiposDePieza.AmarillaTemporizada:
                                case Pieza.tiposDePieza.CianTemporizada:
                                case Pieza.tiposDePieza.RosaTemporizada:
                                    // A timed piece loses one from its count on each vanish and
                                    // changes type only when the count reaches zero; otherwise it
                                    // rests again with its own type.
                                    casillas[x, y].numeroDePiezaTemporizada--;
                                    if (casillas[x, y].numeroDePiezaTemporizada == 0)
                                        casillas[x, y].tipoPieza = this.drawHelper.PiezaSiguiente(casillas[x,y]).tipoPieza;
                                    break;
                                default:
                                    casillas[x, y].tipoPieza = this.drawHelper.PiezaSiguiente(casillas[x,y]).tipoPieza;
                                    break;
                            }
                            
                            // A piece that is a plain colour after this step is flagged for
                            // chaining.
                            if (EstaPiezaHaceLineas(casillas[x, y]))
                                casillas[x, y].candidataACadena = true;
                            break;

                        // Hacia arriba
                        case Pieza.estadosDePieza.MoviendoseArriba:
                            casillas[x, y].contadorEstadoDePieza = casillas[x, y].contadorEstadoDePieza + velocidadMovimientoCasillas;
                            if ((casillas[x, y].contadorEstadoDePieza >= Game1.ANCHO_CASILLA) &&
                                (this.tipoJugador != TipoJugador.NetworkRemoto))
                            {
                                casillas[x, y].contadorEstadoDePieza = 0;
                                casillas[x, y].velocidadDeCaida = 0;
                                casillas[x, y].estadoPieza = Pieza.estadosDePieza.Reposo;
                                this.PasaACasillasCopy(x, y, x, y - 1);
                            }
                            break;
                    }
                }
            }

            if (this.tipoJugador != TipoJugador.NetworkRemoto)
            {
                // Staged pieces are copied back only after the whole scan. Writing them directly
                // would let a piece moved right or down be visited again later in the same scan,
                // and in a swap the first piece to finish would overwrite its partner before the
                // partner moved; staging lets both land. The staging flag is cleared on the board
                // copy, and the staging cell is emptied for the next frame.
                for (int x = 0; x < columnas; x++)
                {
                    for (int y = 0; y < filas; y++)
                    {
                        if (casillasCopy[x, y].seleccionada)
                        {
                            casillas[x, y].Copia(casillasCopy[x, y]);
                            casillas[x, y].seleccionada = false;
                            casillasCopy[x, y].Vacia();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Animation-only update for a remote panel. The counters advance at the same speeds as in
        /// the local game but are clamped below a full cell (47, or 63 while vanishing), so this
        /// method never finishes a move or changes a state.
        /// </summary>
        internal void UpdateCasillasRemoto(Pieza[,] casillas, float aceleracionDeCaida, int velocidadMovimientoCasillas, int velocidadDesaparicionPieza)
        {
            Boolean panelEnReposo = PanelEstaEstable(casillas);
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    switch (casillas[x, y].estadoPieza)
                    {
                        // Caida de casillas
                        case Pieza.estadosDePieza.CaidaLibre:
                            casillas[x, y].velocidadDeCaida += aceleracionDeCaida;
                            casillas[x, y].velocidadDeCaida = MathHelper.Clamp(casillas[x, y].velocidadDeCaida, 0, Game1.ANCHO_CASILLA);
                            casillas[x, y].contadorEstadoDePieza += (int)casillas[x, y].velocidadDeCaida;
                            casillas[x, y].contadorEstadoDePieza = (int)MathHelper.Clamp(casillas[x, y].contadorEstadoDePieza, 0, 47);
                            break;

                        // Movimiento hacia abajo
                        case Pieza.estadosDePieza.MoviendoAbajo:
                            casillas[x, y].contadorEstadoDePieza += velocidadMovimientoCasillas;
                            casillas[x, y].contadorEstadoDePieza = (int)MathHelper.Clamp(casillas[x, y].contadorEstadoDePieza, 0, 47);
                            break;

                        // Movimiento hacia la izquierda
                        case Pieza.estadosDePieza.MoviendoIzquierda:
                            casillas[x, y].contadorEstadoDePieza += velocidadMovimientoCasillas;
                            casillas[x, y].contadorEstadoDePieza = (int)MathHelper.Clamp(casillas[x, y].contadorEstadoDePieza, 0, 47);
                            break;

                        // Movimiento hacia la derecha
                        case Pieza.estadosDePieza.MoviendoDerecha:
                            casillas[x, y].contadorEstadoDePieza += velocidadMovimientoCasillas;
                            casillas[x, y].contadorEstadoDePieza = (int)MathHelper.Clamp(casillas[x, y].contadorEstadoDePieza, 0, 47);
                            break;

                        // Casilla desaparecida
                        case Pieza.estadosDePieza.Desapareciendo:
                            casillas[x, y].contadorEstadoDePieza += velocidadDesaparicionPieza;
                            casillas[x, y].contadorEstadoDePieza = (int)MathHelper.Clamp(casillas[x, y].contadorEstadoDePieza, 0, 63);
                            break;

                        // Hacia arriba
                        case Pieza.estadosDePieza.MoviendoseArriba:
                            casillas[x, y].contadorEstadoDePieza += velocidadMovimientoCasillas;
                            casillas[x, y].contadorEstadoDePieza = (int)MathHelper.Clamp(casillas[x, y].contadorEstadoDePieza, 0, 47);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Llama al algoritmo PasaACasillasCopy de PanelDePiezas
        /// </summary>
        /// <param name="cX"> Posición inicial X de la pieza</param>
        /// <param name="cY"> Posición inicial Y de la pieza</param>
        /// <param name="bX"> Posición final X de la pieza</param>
        /// <param name="bY"> Posición final Y de la pieza</param>
        private void PasaACasillasCopy(int cX, int cY, int bX, int bY)
        {
            // The source is emptied at once, while the destination stays staged until
            // UpdateCasillas copies it back. The seleccionada flag marks which staging cells are
            // filled.
            casillasCopy[bX, bY].Copia(casillas[cX, cY]);
            casillasCopy[bX, bY].seleccionada = true;
            casillas[cX, cY].Vacia();
        }
        #endregion

        #region Bombas

        /// <summary>
        /// Comprueba las casillas de todo el panel para buscar la bomba de tiempo
        /// </summary>
        protected void UpdateBombasDeTiempo()
        {
            // incrementar contador cada fotograma
            // Cuando pasa de 38 ciclos se resetea y se suma uno al tiempo de la bomba

            for (int x = 0; x < columnas; x++)
            {
                // Makes three separate passes over the board: advance every bomb clock, then
                // defuse bombs next to a finished match, then explode bombs whose clock has
                // reached 9. A defused bomb's cell is already empty when the third pass runs, so a
                // bomb cannot be defused and explode in the same frame.
                for (int y = 0; y < filas; y++)
                {
                    // Comprobacion bombas
                    if (casillas[x, y].tipoPieza == Pieza.tiposDePieza.RelojBomba)
                    {
                        casillas[x, y].contadorRelojBomba++;

                        // The clock advances one step each time the frame counter passes
                        // Pieza.tiempoParaAvanzarReloj, and it stops at 9. At 9 the counter keeps
                        // rising without any effect.
                        if (casillas[x, y].contadorRelojBomba > Pieza.tiempoParaAvanzarReloj && casillas[x, y].tiempoRelojBomba < 9)
                        {
                            casillas[x, y].contadorRelojBomba = 0;
                            casillas[x, y].tiempoRelojBomba++;
                        }
                    }
                }
            }
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].tipoPieza == Pieza.tiposDePieza.RelojBomba)
                    {
                        if (BombaTieneQueDesactivarse(x, y))
                        {
                            BombaDesactivar(x, y);
                        }
                    }
                }
            }

            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].tipoPieza == Pieza.tiposDePieza.RelojBomba)
                    {
                        if (BombaPuedeExplotar(x, y))
                        {
                            // A bomb at 9 waits while any cell in its 3 × 3 area is blocked and
                            // explodes on the first frame that the whole area is free.
                            if (casillas[x, y].tiempoRelojBomba == 9)
                            {
                                ExplotaBombaTiempo(x, y);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Función para actualizar las comprobaciones de todas las piezas grises
        /// </summary>
        protected void UpdatePiezasGrises()
        {
            // Grey countdowns tick once per in-play frame. On the frame a countdown reaches zero,
            // the piece can match again, and a flash is shown and queued for the network.
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].contadorPiezaGris > 0)
                    {
                        casillas[x, y].contadorPiezaGris--;
                        if (casillas[x, y].contadorPiezaGris == 0)
                        {
                            CreaExplosionHelper(x, y, SistemaPaquetesRed.TipoExplosion.PiezaGris);
                            this.sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.ExplosionParticulas, x, y, SistemaPaquetesRed.TipoExplosion.PiezaGris);
                        }
                    }

                }
            }
        }
        #endregion

        /*******************************/
        /* Comprobaciones de          */
        /* funcionamiento de         */
        /* piezas en juegos         */
        /************************/
        #region Bombas

        /// <summary>
        /// Comprueba si la bomba tiene que desconectarse
        /// </summary>
        /// <param name="x"> Número de casilla X </param>
        /// <param name="y"> Número de casilla Y </param>
        /// <returns> Devuelve true o false </returns>
        private bool BombaTieneQueDesactivarse(int x, int y)
        {
            // Any of the four orthogonal neighbours can defuse the bomb.
            if (BombaTieneQueDesactivarseHelper(x - 1, y) ||
                BombaTieneQueDesactivarseHelper(x + 1, y) ||
                BombaTieneQueDesactivarseHelper(x, y - 1) ||
                BombaTieneQueDesactivarseHelper(x, y + 1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Helper de BombaTieneQueDesactivarse
        /// </summary>
        /// <param name="x"> Número de casilla X </param>
        /// <param name="y"> Número de casilla Y </param>
        /// <returns> Devuelve true o false </returns>
        private bool BombaTieneQueDesactivarseHelper(int x, int y)
        {
            // Only a plain colour or a diamond that is vanishing with its counter exactly at 63
            // counts, so the test is true on a single frame of that neighbour's vanish. Cells off
            // the board never count.
            if (this.DentroLimitesPanel(x, y))
            {
                switch (casillas[x, y].tipoPieza)
                {
                    case Pieza.tiposDePieza.Verde:
                    case Pieza.tiposDePieza.Roja:
                    case Pieza.tiposDePieza.Azul:
                    case Pieza.tiposDePieza.Amarilla:
                    case Pieza.tiposDePieza.Cian:
                    case Pieza.tiposDePieza.Rosa:
                    case Pieza.tiposDePieza.Diamante:
                        if (casillas[x, y].estadoPieza == Pieza.estadosDePieza.Desapareciendo && casillas[x, y].contadorEstadoDePieza == 63)
                                    return true;
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Desactiva la bomba
        /// </summary>
        /// <param name="x"> Número de casilla X </param>
        /// <param name="y"> Número de casilla Y </param>
        private void BombaDesactivar(int x, int y)
        {
            // The piece is thrown out visually before the cell is emptied, and Gravedad can then
            // pull the pieces above it down into the gap.
            drawHelper.LanzaPiezaFueraDelPanel(x, y, this);
            casillas[x, y].Vacia();
        }

        /// <summary>
        /// Comprueba si la casilla que rodea a la casilla de la bomba esta bloqueada
        /// </summary>
        /// <param name="x"> Número de casilla X </param>
        /// <param name="y"> Número de casilla Y </param>
        /// <returns> Devuelve true o false dependiendo de si hay espacio libre alrededor o no</returns>
        private bool BombaPuedeExplotar(int x, int y)
        {
            // Checks the 3 × 3 area around the bomb, including the bomb's own cell. Cells off the
            // board are ignored, so a bomb at an edge or corner only needs its in-board neighbours
            // to be free.
            for (int i = x - 1; i <= x + 1; i++)
            {
                for (int j = y - 1; j <= y + 1; j++)
                {
                    if (this.DentroLimitesPanel(i, j) && Pieza.CasillaBloqueada(i, j, this.casillas, this))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Función para explotar la pieza
        /// </summary>
        /// <param name="x"> Número de casilla X </param>
        /// <param name="y"> Número de casilla Y </param>
        private void ExplotaBombaTiempo(int x, int y)
        {
            // Every in-board, unblocked, non-bomb cell of the 3 × 3 area becomes a rock, empty
            // cells included: a normal or ice rock becomes ice, and anything else becomes a normal
            // rock. Non-empty cells are thrown out visually first. Other bombs in the area stay,
            // and the bomb itself becomes a normal rock. A bomb in a corner converts at most its
            // three in-board neighbours.
            for (int i = x - 1; i <= x + 1; i++)
            {
                for (int j = y - 1; j <= y + 1; j++)
                {
                    if (this.DentroLimitesPanel(i, j) && !Pieza.CasillaBloqueada(i, j, this.casillas, this) && casillas[i, j].tipoPieza != Pieza.tiposDePieza.RelojBomba)
                    {
                        if (casillas[i, j].tipoPieza != Pieza.tiposDePieza.Vacio)
                        {
                            this.drawHelper.LanzaPiezaFueraDelPanel(i, j, this);
                        }
                        this.drawHelper.CreaExplosionHumo(x, y, this.sistemaDeParticulas, this);
                        sistemaDeEfectosDeCasillas.creaEfecto(x, y, SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.OndaExpansiva, 48f, 60);
                        if (casillas[i, j].tipoPieza == Pieza.tiposDePieza.RocaNormal || casillas[i, j].tipoPieza == Pieza.tiposDePieza.RocaHielo)
                        {
                            casillas[i, j].Vacia();
                            casillas[i, j].tipoPieza = Pieza.tiposDePieza.RocaHielo;
                        }
                        else
                        {
                            casillas[i, j].Vacia();
                            casillas[i, j].tipoPieza = Pieza.tiposDePieza.RocaNormal;
                        }
                    }
                }
            }
            this.casillas[x, y].Vacia();
            this.casillas[x, y].tipoPieza = Pieza.tiposDePieza.RocaNormal;
        }

        /// <summary>
        /// Función para reproducir los diferentes sonidos asociados a las piezas del juego
        /// </summary>
        private void ReproduceSonidosDeCasillas()
        {
            if (this.tipoJugador == TipoJugador.NetworkRemoto)
                return;

            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    sistemaDeSonido.SonidoDeCasilla(casillas[x,y]);
                }
            }
        }

        #endregion

        #region Cadenas
        /// <summary>
        /// Función que activa las casillas que hay con posibilidad de entrar en cadena
        /// </summary>
        protected void ActivaCandidatasACadena(Pieza[,] casillas)
        {
            // A cell that has just finished vanishing and is now empty flags the unbroken run of
            // pieces directly above it, up to the first empty or blocked cell. Those pieces will
            // fall into the gap, and if they form a match after landing, SeleccionadasConCadena
            // counts it as a chain. This needs the estadoPiezaAnterior written by this frame's
            // UpdateCasillas.
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].tipoPieza == Pieza.tiposDePieza.Vacio &&
                        casillas[x, y].estadoPiezaAnterior == Pieza.estadosDePieza.Desapareciendo &&
						casillas[x,y].estadoPieza == Pieza.estadosDePieza.Reposo)
                    {
                        for (int aux = y - 1; aux >= 0; aux--)
                        {
                            if (
                                Pieza.CasillaBloqueada(x, aux, casillas, this) ||
                                casillas[x, aux].tipoPieza == Pieza.tiposDePieza.Vacio
                               )
                                break;

                            casillas[x, aux].candidataACadena = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Función privada que desactiva las piezas candidatas de entrar en cadena
        /// </summary>
        protected void DesactivaCandidatasACadena(Pieza[,] casillas)
        {
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    casillas[x, y].candidataACadena = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Partículas
        /// </summary>
        #region Partículas
        /// <summary>
        /// Comprueba las casillas para ver si hay una pieza en su estadoPieza anterior desaparecida y pasa a crear las explosiones
        /// </summary>
        public void CreaExplosionesDePiezasDesaparecidas()
        {
            // Makes two passes. The first counts the cells that finished vanishing this frame, and
            // that count sets the strength of every shockwave spawned in the second pass: n / 2,
            // so four cells at once give strength 2 at each of them. Effects are chosen by
            // tipoPiezaAnterior because the current type has already been rewritten, and each
            // effect is also queued with the same arguments for the network.
            int piezasQueHanExplotado = 0;

            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].estadoPiezaAnterior == Pieza.estadosDePieza.Desapareciendo && casillas[x, y].estadoPieza == Pieza.estadosDePieza.Reposo)
                        piezasQueHanExplotado++;
                }
            }

            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas; y++)
                {
                    if (casillas[x, y].estadoPiezaAnterior == Pieza.estadosDePieza.Desapareciendo && casillas[x, y].estadoPieza == Pieza.estadosDePieza.Reposo)
                    {
                        switch (casillas[x, y].tipoPiezaAnterior)
                        {
                            case Pieza.tiposDePieza.Verde:
                            case Pieza.tiposDePieza.Roja:
                            case Pieza.tiposDePieza.Azul:
                            case Pieza.tiposDePieza.Amarilla:
                            case Pieza.tiposDePieza.Cian:
                            case Pieza.tiposDePieza.Rosa:
                                CreaExplosionHelper(x, y, SistemaPaquetesRed.TipoExplosion.Estrellitas);
                                sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.ExplosionParticulas, x, y, SistemaPaquetesRed.TipoExplosion.Estrellitas);
                                sistemaDeEfectosDeCasillas.creaEfecto(x, y, SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.OndaExpansiva, piezasQueHanExplotado / 2f, 60);
                                sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.EfectoOndaExpansiva, x, y, piezasQueHanExplotado / 2f, 60);
                                break;
                            case Pieza.tiposDePieza.RocaNormal:
                                CreaExplosionHelper(x, y, SistemaPaquetesRed.TipoExplosion.Humo);
                                sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.ExplosionParticulas, x, y, SistemaPaquetesRed.TipoExplosion.Humo);
                                break;
                            case Pieza.tiposDePieza.Diamante:
                                CreaExplosionHelper(x, y, SistemaPaquetesRed.TipoExplosion.Diamantes);
                                sistemaPaquetesRed.EncolaMensajeRed(SistemaPaquetesRed.TiposDeMensaje.ExplosionParticulas, x, y, SistemaPaquetesRed.TipoExplosion.Diamantes);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates one explosion at cell (x, y) in screen coordinates: the panel origin plus the
        /// cell position minus escrolVertical, because particles are drawn after the board viewport
        /// is restored. The method is public and takes explicit arguments, so it can be called
        /// without the vanish bookkeeping. An unknown type throws ArgumentException.
        /// </summary>
        public void CreaExplosionHelper(int x, int y, SistemaPaquetesRed.TipoExplosion tipoExplosion)
        {
            switch (tipoExplosion)
            {
                case SistemaPaquetesRed.TipoExplosion.Estrellitas:
                    for (int j = 0; j < numParticulasPorCuadro; j++)
                    {
                        for (int i = 0; i < numParticulasPorCuadro; i++)
                        {
                            // Star bursts lay out 64 particles 6 pixels apart, starting at the
                            // cell's top-left corner. Each particle draws from ran a direction of
                            // 0–359, a speed of 0–5, fotoAlQueMuero of 0–89, a rotation of 0–359,
                            // a rotation speed from -0.1 to 0.1 and a scale from 0 to 1.4.
                            Vector2 posicionParticulas = new Vector2(coordenadaGraficaDelPanel.X + Game1.ANCHO_CASILLA * x + i * 6, coordenadaGraficaDelPanel.Y + Game1.ANCHO_CASILLA * y - escrolVertical + (j * 6));

                            float dir = ran.Next(0, 360);
                            float vel = (float)ran.NextDouble() * 5;
                            float gravedad = -0.1f;
                            int fotoAlQueMuero = ran.Next(0, 90);
                            int rotacion = ran.Next(0, 360);
                            float velRotacion = ran.Next(5) / 20f - 0.1f;
                            float escala = ran.Next(15) / 10f;

                            Vector2 pesoDisminuciones = new Vector2(0, 5);
                            sistemaDeParticulas.creaParticulas(
                                posicionParticulas,
                                gravedad,
                                vel,
                                dir,
                                fotoAlQueMuero,
                                rotacion,
                                velRotacion,
                                escala,
                                pesoDisminuciones,
                                Game1.texturaEstrellita,
                                Color.White,
                                true,
                                false);
                        }
                    }
                    break;

                case SistemaPaquetesRed.TipoExplosion.Humo:
                    drawHelper.CreaExplosionHumo(x, y, this.sistemaDeParticulas, this);
                    break;

                case SistemaPaquetesRed.TipoExplosion.Diamantes:
                    // Diamonds leave a single still particle at the cell centre, +24 pixels on
                    // each axis, with no motion and fotogramaAlQueMuero 30.
                    Vector2 posicionDiamante = new Vector2(coordenadaGraficaDelPanel.X + Game1.ANCHO_CASILLA * x + 24, coordenadaGraficaDelPanel.Y + Game1.ANCHO_CASILLA * y - escrolVertical + 24);

                    float direccionDiamante = 0f;
                    float velocidadDiamante = 0f;
                    float gravedadDiamante = 0f;
                    int fotogramaAlQueMueroDiamante = 30;
                    int rotacionDiamante = 0;
                    float velRotaciondiamante = 0f;
                    float escaladiamante = 1f;

                    Vector2 posicionPesoDisminucionesDiamante = new Vector2(0, 0);
                    sistemaDeParticulas.creaParticulas(posicionDiamante, 
                            gravedadDiamante, 
                            velocidadDiamante, 
                            direccionDiamante, 
                            fotogramaAlQueMueroDiamante, 
                            rotacionDiamante, 
                            velRotaciondiamante, 
                            escaladiamante, 
                            posicionPesoDisminucionesDiamante, 
                            Game1.texturaPiezaDiamante, 
                            Color.White, false, false);
                    break;
                case SistemaPaquetesRed.TipoExplosion.PiezaGris:
                    Vector2 posicionPiezaGris = new Vector2(coordenadaGraficaDelPanel.X + Game1.ANCHO_CASILLA * x + 24, coordenadaGraficaDelPanel.Y + Game1.ANCHO_CASILLA * y - escrolVertical + 24);

                    float direccionPiezaGris = 0f;
                    float velocidadPiezaGris = 0f;
                    float gravedadPiezaGris = 0f;
                    int fotogramaAlQueMueroPiezaGris = 30;
                    int rotacionPiezaGris = 0;
                    float velRotacionPiezaGris = 0f;
                    float escalaPiezaGris = 1f;

                    Vector2 posicionPesoDisminucionesPiezaGris = new Vector2(0, 0);
                    // The grey flash is spawned only when its centre lies strictly inside the
                    // board rectangle. Since particles are drawn outside the board viewport, this
                    // test keeps the flash within the board area, for example for a row-0 piece
                    // whose centre has scrolled above the top edge.
                    if ((posicionPiezaGris.X > coordenadaGraficaDelPanel.X) && (posicionPiezaGris.Y > coordenadaGraficaDelPanel.Y) && (posicionPiezaGris.X < (coordenadaGraficaDelPanel.X + (Game1.ANCHO_CASILLA*columnas))) && (posicionPiezaGris.Y < (coordenadaGraficaDelPanel.Y + (Game1.ANCHO_CASILLA*filas))))
                    {
                        sistemaDeParticulas.creaParticulas(posicionPiezaGris, 
                            gravedadPiezaGris, 
                            velocidadPiezaGris, 
                            direccionPiezaGris, 
                            fotogramaAlQueMueroPiezaGris, 
                            rotacionPiezaGris, 
                            velRotacionPiezaGris, 
                            escalaPiezaGris, 
                            posicionPesoDisminucionesPiezaGris, 
                            Game1.texturaPiezaGris, 
                            Color.White, false, false);
                    }
                    break;
                default:
                    throw new ArgumentException();
            }
        }

        private Color ColorDePieza(Pieza.tiposDePieza pieza)
        {
            switch (pieza)
            {
                case Pieza.tiposDePieza.Amarilla:
                    return Color.Yellow;
                case Pieza.tiposDePieza.Azul:
                    return Color.Blue;
                case Pieza.tiposDePieza.Cian:
                    return Color.LightBlue;
                case Pieza.tiposDePieza.Roja:
                    return Color.Red;
                case Pieza.tiposDePieza.Rosa:
                    return Color.Pink;
                case Pieza.tiposDePieza.Verde:
                    return Color.Green;
                default:
                    return Color.White;
            }
        }

        #endregion

 
        /// <summary>
        /// Algoritmo que genera nuevas piezas y le indica al bloque de casillas de arriba y de abajo a moverse en consecuencia
        /// </summary>
        internal void CorreLasPiezasParaArriba()
        {
            // Movemos las casillas de arriba una casilla hacia arriba
            for (int x = 0; x < columnas; x++)
            {
                // The order matters. The hidden stack moves up first, overwriting its row 0; then
                // board row 0 is copied into the freed hidden row next to the board; only then do
                // the board rows move up, since that step overwrites row 0. The pushed-out row
                // therefore becomes the hidden row adjacent to the board instead of being lost.
                for (int y = 0; y < filasCasillasDeArriba - 1; y++)
                {
                    this.casillasDeArriba[x, y].Copia(this.casillasDeArriba[x, y + 1]);
                }
            }

            // Copiamos la fila del panel en las casillas de arriba
            for (int x = 0; x < columnas; x++)
            {
                this.casillasDeArriba[x, filasCasillasDeArriba - 1].Copia(this.casillas[x, 0]);
            }

            // Y desplazamos el panel una casilla arriba
            for (int x = 0; x < columnas; x++)
            {
                for (int y = 0; y < filas - 1; y++)
                {
                    this.casillas[x, y].Copia(this.casillas[x, y + 1]);
                }
            }

            // Pasamos las pieza de Next al panel
            PasaNextCasillasACasillas();
            // The new bottom row comes from nextCasillas, and PasaNextCasillasACasillas draws a
            // fresh next row.
            ReordenaCasillasDeArriba();
        }

        private void PasaNextCasillasACasillas()
        {
            for (int x = 0; x < columnas; x++)
            {
                // Vacia runs before the type is set, and only the type is taken from the next row.
                casillas[x, filas - 1].Vacia();
                casillas[x, filas - 1].tipoPieza = nextCasillas[x].tipoPieza;
            }
            // Generamos nuevas casillas Next
            this.RellenaNextCasillas();
        }

        /// <summary>
        /// Función para rellenar las casillas de arriba del panel
        /// </summary>
        private void RellenaNextCasillas()
        {
            for (int x = 0; x < columnas; x++)
            {
                // Colours are enum values 1 through totalColores. The reroll compares against the
                // current bottom board row, which is the row the new next row will sit under.
                nextCasillas[x].tipoPieza = (Pieza.tiposDePieza)(this.randomDePiezas.Next(totalColores) + 1);
                if (x > 0)
                {
                    // En caso de que la primera pieza generada sea exactamente igual a la inmediatamente anterior o superior, la 'regeneramos' unas cuantas veces
                    int regeneraciones = 0;
                    // This retries up to 10 times to avoid the same colour as the left neighbour
                    // or the piece in the bottom row of that column. After 10 tries a repeat is accepted.
                    while (nextCasillas[x - 1].tipoPieza == nextCasillas[x].tipoPieza || casillas[x, filas - 1].tipoPieza == nextCasillas[x].tipoPieza)
                    {
                        nextCasillas[x].tipoPieza = (Pieza.tiposDePieza)(this.randomDePiezas.Next(totalColores) + 1);
                        regeneraciones++;
                        if (regeneraciones == 10) break;
                    }
                }
                else
                {
                    int regeneraciones = 0;
                    while (casillas[x, filas - 1].tipoPieza == nextCasillas[x].tipoPieza)
                    {
                        nextCasillas[x].tipoPieza = (Pieza.tiposDePieza)(this.randomDePiezas.Next(totalColores) + 1);
                        regeneraciones++;
                        if (regeneraciones == 10) break;
                    }
                }
            }

            // Una posibilidad entre 10 de que la nueva generación le toque un diamante
            if (this.randomDePiezas.Next(10) == 0)
            {
                // One next row in ten gets a diamond in one of columns 0–4. The diamond replaces
                // that column's colour without the repeat check.
                this.nextCasillas[this.randomDePiezas.Next(5)].tipoPieza = Pieza.tiposDePieza.Diamante;
            }
        }

        #endregion

        #region Dibujado

        public virtual void Draw(Vector2 coordenadaGrafica)
        {
            // Escrolado
            float difEscrols = escrolVertical - escrolVerticalInterpolado;
            // After a full-row shift, escrolVertical drops by about one cell; lowering the
            // smoothed value by a cell as well keeps it at the equivalent position instead of
            // sliding back down. Each frame the smoothed value then closes a fifth of the gap, so
            // from 40 toward 45 it goes to 41, then to 41.8.
            if (difEscrols < 0) 
                escrolVerticalInterpolado -= Game1.ANCHO_CASILLA;
            escrolVerticalInterpolado += (escrolVertical - escrolVerticalInterpolado) / 5;

            // Remote panels draw the smoothed scroll; every other panel draws the exact value.
            float escrolARepresentar;
            
            // Parche pseudormente
            if(tipoJugador == TipoJugador.NetworkRemoto)
                escrolARepresentar = escrolVerticalInterpolado;
            else
                escrolARepresentar = escrolVertical;

            // Sprite Batch
            coordenadaGraficaDelPanel = coordenadaGrafica;
            SpriteBatch spriteBatch = Game1.spriteBatch;
            // Board drawing is clipped to a viewport the size of the board at its screen position,
            // so positions in this batch are relative to the board. Pieces moving past an edge or
            // sitting above row 0 are cut off at the border.
            drawHelper.CambiaTamañoViewport((int)coordenadaGraficaDelPanel.X, (int)coordenadaGraficaDelPanel.Y, columnas * Game1.ANCHO_CASILLA, filas * Game1.ANCHO_CASILLA);
            // Background shading from the danger meter as a fraction from 0 to 1; 180 points out
            // of 360 gives 0.5.
            drawHelper.DibujaFondoDeMuerteEnElPanel(new Rectangle(0, 0, columnas * Game1.ANCHO_CASILLA, filas * Game1.ANCHO_CASILLA), this.cercaniaALaMuerte/ (float)(fotogramaAlQueMuero * relacionMuerte));

            //Piezas
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            
            Vector2 coordenadasPieza = new Vector2();

            // Columns -1 and columnas are extra. Each reads the opposite edge column through
            // CoordenadaEnvuelta and is drawn only when that piece is moving sideways, so a piece
            // leaving through one edge is seen entering from the other.
            for (int x = -1; x <= columnas; x++)
            {
                for (int y = filas - 1; y >= 0; y--)
                {
                    // Coordenadas de envoltura
                    { 
                        Pieza casilla = casillas[CoordenadaEnvuelta(x), y];
                        if (x == -1 || x == columnas)
                        {
                            if (casilla.estadoPieza != Pieza.estadosDePieza.MoviendoIzquierda && casilla.estadoPieza != Pieza.estadosDePieza.MoviendoDerecha)
                                continue;
                        }
                        coordenadasPieza.X = Game1.ANCHO_CASILLA * x;
                        coordenadasPieza.Y = Game1.ANCHO_CASILLA * y - escrolARepresentar; // Empiezan por arriba

                        Color colorPieza = Color.White;

                        // Modificacion
                        coordenadasPieza = drawHelper.ModificaCoordenadasPieza(coordenadasPieza, casilla);
                        coordenadasPieza = sistemaDeEfectosDeCasillas.aplicaEfectos(x, y, coordenadasPieza, SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.InerciaDeCaida);
                        coordenadasPieza = sistemaDeEfectosDeCasillas.aplicaEfectos(x, y, coordenadasPieza, SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.Tembleque);

                        // Dibujado de piezas
                        if (casillas[CoordenadaEnvuelta(x), y].tipoPieza != Pieza.tiposDePieza.Vacio)
                            this.drawHelper.DibujaPieza(coordenadasPieza, casilla, Color.White);
                    }
                }
            }
            drawHelper.DibujaBlurDeOndaExpansiva(this);
            
            // Dibujado next
            for (int x = 0; x < columnas; x++)
            {
                coordenadasPieza.X = Game1.ANCHO_CASILLA * x;
                // The next row is drawn in grey at row filas, just below the board, and comes into
                // view as escrolVertical grows.
                coordenadasPieza.Y = Game1.ANCHO_CASILLA * filas - escrolARepresentar; // Empiezan por arriba
                coordenadasPieza = sistemaDeEfectosDeCasillas.aplicaEfectos(x, filas, coordenadasPieza, SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.InerciaDeCaida);
                drawHelper.DibujaPieza(coordenadasPieza, nextCasillas[x], Color.Gray);
            }

            // Dibujado cuadro de arriba
            if (this.tipoJugador != TipoJugador.NetworkRemoto)
            {
                for (int x = 0; x < columnas; x++)
                {
                    coordenadasPieza.X = Game1.ANCHO_CASILLA * x;
                    // The hidden row adjacent to the board is drawn one cell above row 0, shifted
                    // by row 0's coordinate modifier so it moves with the piece below it. Remote
                    // panels skip it.
                    coordenadasPieza.Y = -Game1.ANCHO_CASILLA - escrolARepresentar; // Empiezan
                    coordenadasPieza = this.drawHelper.ModificaCoordenadasPieza(coordenadasPieza, this.casillas[x, 0]);
                    this.drawHelper.DibujaPieza(coordenadasPieza, casillasDeArriba[x, filasCasillasDeArriba - 1], Color.White);
                }
            }
           
            spriteBatch.End();

            // After the viewport is restored, the cursor, the state overlays, the particles and
            // the labels are drawn in screen coordinates in a second batch.
            drawHelper.RestauraTamañoViewport();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);

            switch (this.estadoDelPanel)
            {
                case EstadosDelPanel.Intro:
                    this.cursor.Draw(escrolARepresentar, coordenadaGraficaDelPanel);
                    this.introDelPanel.Draw();
                    break;
                case EstadosDelPanel.JuegoEnCurso:
                    this.cursor.Draw(escrolARepresentar, coordenadaGraficaDelPanel);
                    break;
                case EstadosDelPanel.GameOver:
                    this.gameOverDelPanel.Draw(spriteBatch);
                    break;
                case EstadosDelPanel.Ganador:
                    this.ganadorDelPanel.Draw(spriteBatch);
                    break;
            }

            sistemaDeParticulas.Draw(spriteBatch);
            this.sistemaDeCartelicos.Draw();

            spriteBatch.End();
        }

        /// <summary>
        /// Comprueba que la coordenada Xesta fuera del limite del panel y si lo esta gira las coordenades del otro lado
        /// </summary>
        private int CoordenadaEnvuelta(int x)
        {
            // Maps -1 to columnas - 1 and columnas to 0. The result stays in range for any x from
            // -columnas upward.
            if (x < 0) {return x + columnas;}
            return x % columnas;
        }

        /// <summary>
        /// Dibujo actual solamente para debug
        /// </summary>
        private void DebugDrawDatosDePiezas(Vector2 coordenadasPieza, Pieza casilla, int x, int y, float escrolVertical)
        {
            SpriteBatch spriteBatch = Game1.spriteBatch;
            String s;

            switch (casilla.estadoPieza)
            {
                case Pieza.estadosDePieza.Reposo:
                    s = "reposo";
                    break;

                case Pieza.estadosDePieza.MoviendoAbajo:
                    s = "abajo";
                    break;
                case Pieza.estadosDePieza.MoviendoseArriba:
                    s = "arriba";
                    break;
                case Pieza.estadosDePieza.MoviendoIzquierda:
                    s = "izquierda";
                    break;
                case Pieza.estadosDePieza.MoviendoDerecha:
                    s = "derecha";
                    break;
                case Pieza.estadosDePieza.Desapareciendo:
                    s = "desap";
                    break;
                case Pieza.estadosDePieza.CaidaLibre:
                    s = "caida";
                    break;
                default:
                    s = "";
                    break;
            }

            coordenadasPieza.X = Game1.ANCHO_CASILLA * x;
            coordenadasPieza.Y = Game1.ANCHO_CASILLA * y - escrolVertical; // Empiezan por arriba

            spriteBatch.DrawString(Game1.fuenteDebug, s, coordenadasPieza, Color.White);

            coordenadasPieza.Y = coordenadasPieza.Y + 10;
            spriteBatch.DrawString(Game1.fuenteDebug, casilla.contadorPiezaGris.ToString(), coordenadasPieza, Color.White);
            coordenadasPieza.Y = coordenadasPieza.Y + 10;
        }

        // Comprueba dividiendo la cantidad de casillas sin haber piezas por la cantidad de piezas total del panel
        protected int calculaEspacioLibre()
        {
            // Counts empty cells, then subtracts the part of the incoming row already scrolled
            // into view, treating it as occupied. On a 6 × 12 board with 20 empty cells and half a
            // cell scrolled, 20 - 0.5 × 6 = 17, and 17 / 72 gives 23 after truncation. The result
            // never goes below 0.
            float cantidadEspacioLibre = 0;
            for (int y = 0; y < filas; y++)
            {
                for (int x = 0; x < columnas; x++)
                {
                    if (this.casillas[x, y].tipoPieza == Pieza.tiposDePieza.Vacio)
                        cantidadEspacioLibre++;
                }
            }

            cantidadEspacioLibre -= (escrolVertical / Game1.ANCHO_CASILLA) * columnas;
            if (cantidadEspacioLibre < 0) cantidadEspacioLibre = 0;
            return (int)((cantidadEspacioLibre / (columnas * filas)) * 100);
        }

        #endregion

        /*******************/
        /* Control envío   */
        /* datos de manera */
        /* local y remota  */
        /*******************/
        #region ControlEnvío

        private void InputTecladoYMandos()
        {
            // No input is taken while a pop-up is open.
            if (Game1.gestorPantallas.HayUnPopUp())
                return;
            this.Mandos(entrada);
        }

        private void teclado(EntradaHelper entrada)
        {
        }

        private void Mandos(EntradaHelper entrada)
        {
            // AI and remote panels never read the pad. The rise order is queued on every in-play
            // frame: SubirPanel while either shoulder is held, NoSubirPanel otherwise. Action
            // buttons are read only in play, while the direction buttons are read in intro and
            // play alike, so the cursor can move during the intro.
            if (tipoJugador == PanelDePiezas.TipoJugador.AI || tipoJugador == PanelDePiezas.TipoJugador.NetworkRemoto)
                return;

            //Comprueba el estado del juego para LB/RB
            if (estadoDelPanel == EstadosDelPanel.JuegoEnCurso)
            {
                if (entrada.PulsadoMantenido(Buttons.LeftShoulder, playerIndex) || entrada.PulsadoMantenido(Buttons.RightShoulder, playerIndex))
                {
                    sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.SubirPanel);
                }
                else
                {
                    sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.NoSubirPanel);
                }

                switch (this.tipoCursor)
                {
                    case Cursor.tiposDeCursor.UnBloque:
                    case Cursor.tiposDeCursor.DosBloques:
                    case Cursor.tiposDeCursor.CuatroBloques:
                    case Cursor.tiposDeCursor.SeisBloques:
                        if (entrada.PulsadoUnaVez(Buttons.A, playerIndex))
                        {
                            sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.AccionA);
                        }
                        if (entrada.PulsadoUnaVez(Buttons.B, playerIndex))
                        {
                            sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.AccionB);
                        }
                        break;

                    // UnBloqueMovil also maps the right stick: down to A, right to B, left to X
                    // and up to Y.
                    case Cursor.tiposDeCursor.UnBloqueMovil:
                        if (entrada.PulsadoUnaVez(Buttons.A, playerIndex) || entrada.PulsadoUnaVez(Buttons.RightThumbstickDown, playerIndex))
                        {
                            sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.AccionA);
                        }
                        if (entrada.PulsadoUnaVez(Buttons.B, playerIndex) || entrada.PulsadoUnaVez(Buttons.RightThumbstickRight, playerIndex))
                        {
                            sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.AccionB);
                        }
                        if (entrada.PulsadoUnaVez(Buttons.X, playerIndex) || entrada.PulsadoUnaVez(Buttons.RightThumbstickLeft, playerIndex))
                        {
                            sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.AccionX);
                        }
                        if (entrada.PulsadoUnaVez(Buttons.Y, playerIndex) || entrada.PulsadoUnaVez(Buttons.RightThumbstickUp, playerIndex))
                        {
                            sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.AccionY);
                        }
                        break;
                }
            }

            // Direccionales

            if (entrada.PulsadoUnaVez(Buttons.LeftThumbstickUp, playerIndex) || entrada.PulsadoUnaVez(Buttons.DPadUp, playerIndex))
            {
                sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.MoverArriba);
            }
            if (entrada.PulsadoUnaVez(Buttons.LeftThumbstickDown, playerIndex) || entrada.PulsadoUnaVez(Buttons.DPadDown, playerIndex))
            {
                sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.MoverAbajo);
            }
            if (entrada.PulsadoUnaVez(Buttons.LeftThumbstickLeft, playerIndex) || entrada.PulsadoUnaVez(Buttons.DPadLeft, playerIndex))
            {
                sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.MoverIzquierda);
            }
            if (entrada.PulsadoUnaVez(Buttons.LeftThumbstickRight, playerIndex) || entrada.PulsadoUnaVez(Buttons.DPadRight, playerIndex))
            {
                sistemaControl.EncolaOrden(SistemaDeControl.Ordenes.MoverDerecha);
            }
        }
        #endregion

        /// <summary>
        /// Subimos el panel por pulsacion de botón
        /// </summary>
        protected internal void SubimosElPanel()
        {
            // Mientras mantengas pulsado el botón L1 o R1, el panel sube rápido
            this.tiempoDescuentoEscrolVertical = 0;
            // Holding the button cancels any scroll pause and grows the extra speed as 0.1 + 1.01
            // × previous value: 0.1, 0.201 and 0.303 on the first three frames, capped at 48.
            this.incrementoVelocidadEscrolVertical =
                  0.1f
                + this.incrementoVelocidadEscrolVertical * 1.01f;
            if (this.incrementoVelocidadEscrolVertical > 48.0f)
                this.incrementoVelocidadEscrolVertical = 48.0f;
        }

        /// <summary>
        /// Dejamos de subir el panel por pulsacion de botón
        /// </summary>
        protected internal void YaNoSubimosElPanel()
        {
            // Se suelta el botón y va bajando la velocidad hasta posarse en la velocidad de todo el rato
            this.incrementoVelocidadEscrolVertical = this.incrementoVelocidadEscrolVertical / 1.1f;
            // Once released, the extra speed shrinks by a factor of 1.1 per frame and snaps to
            // zero below 0.1; starting from 1.0, that takes 25 frames.
            if (this.incrementoVelocidadEscrolVertical < 0.10f)
                this.incrementoVelocidadEscrolVertical = 0;
        }

        public enum EstadoJuegoRed
        {
            NoPreparado,
            Preparado,
            Jugando,
        }

        // Tipo de jugador
        public enum TipoJugador
        {
            /// <summary>
            /// Local is a SignedInGamer, AI a null Gamer, NetworkLocal a LocalNetworkGamer and
            /// NetworkRemoto any other NetworkGamer, as assigned by TipoJugadorSegunGamer.
            /// </summary>
            Local,
            AI,
            NetworkLocal,
            NetworkRemoto,
        }
        internal void AñadeTiempoJugadoAEstadisticas()
        {
            // Integer division drops partial seconds, so 150 frames record 2 seconds.
            int segundosJugados = this.fotogramasJugados / 60;
            estadisticas.AñadeTiempoJugado(segundosJugados);
        }

        enum TipoVibracion
        {
            segunPiezasGolpean,
            segunPiezasEntrantes,
        }

        /// <summary>
        /// Vibration strength follows the size of the incoming attack relative to the board. 18
        /// incoming blocks on a 6 × 12 board give 18 / 72 = 0.25, and the strength saturates at 1
        /// once incoming blocks reach the cell count. Only the pads of Local and NetworkLocal
        /// players vibrate, and this runs in every panel state.
        /// </summary>
        private void UpdateVibracionMando()
        {
            TipoVibracion tipoVibracion = TipoVibracion.segunPiezasEntrantes;

            float intensidad = 0f;
            float totalCasillas = filas * columnas;

            switch (tipoVibracion)
            {
                case TipoVibracion.segunPiezasGolpean:
                    // Cada vez que una casilla termina de caer, intensidad sube
                    for (int x = 0; x < columnas; x++)
                    {
                        for (int y = 0; y < filas; y++)
                        {
                            if (casillas[x,y].estadoPiezaAnterior == Pieza.estadosDePieza.CaidaLibre &&
                                casillas[x,y].estadoPieza != Pieza.estadosDePieza.CaidaLibre)
                            {
                                intensidad = MathHelper.Clamp(intensidad + incrementoGolpePorPieza, 0, 1);
                            }
                        }
                    }
                    break;
                case TipoVibracion.segunPiezasEntrantes:
                    // Intensidad de la vibracion sube con cada pieza entrante
                    // hasta el máximo que es cuando están todas las casillas del panel de abajo (el mio) ocupadas
                    int numeroPiezasEntrantes = bloquesQueRecibireDeMiEnemigo;
                    intensidad = MathHelper.Lerp(0f, 1f, numeroPiezasEntrantes / totalCasillas);
                    intensidad = MathHelper.Clamp(intensidad, 0, 1);
                    break;
                default:
                    break;
            }

            if (this.tipoJugador != TipoJugador.AI && this.tipoJugador != TipoJugador.NetworkRemoto)
                Game1.entrada.Vibra(playerIndex, intensidad, intensidad);
        }
    }
}
