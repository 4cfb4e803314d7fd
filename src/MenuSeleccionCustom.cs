/*
 * Runs a step-by-step custom setup in which a player picks a cursor, a game type, an attack type
 * and a speed, then reaches a ready state. Each Update fades in the panel for the current phase
 * and fades out the others, rewrites the shared paragraph with that phase's prompt, and turns one
 * button press into a menu move or a phase change. A moves one phase forward and B one back;
 * backing out of the first phase replaces the owning screen with the main menu. The selected
 * values are read through properties that index each menu's option list by its current selection,
 * and Draw scales each panel by its own fade times the caller's global fade.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using static Another_Puzzle_LIVE.Menu;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    public class MenuSeleccionCustom
    {
        /// <summary>
        /// Starts at elejirCursor, the enum's first value, and is stepped with ++ and -- by the
        /// input handlers, so the enum order is the order the player walks through.
        /// </summary>
        FaseSeleccion faseSeleccion;
        MenuSeleccionCursor menuSeleccionCursor;
        MenuSeleccionTipoJuego menuSeleccionJuego;
        MenuSeleccionTipoAtaque menuSeleccionAtaque;
        MenuSeleccionVelocidad menuSeleccionVelocidad;

        /// <summary>
        /// Order matters: each value's position is also the index in visibilidadNormalizada that
        /// AjustaVisibilidad raises while that phase is current.
        /// </summary>
        internal enum FaseSeleccion
        { 
            elejirCursor,
            elejirJuego,
            elejirAtaque,
            elejirDificultad,
            listo
        }

        /// <summary>
        /// Reads whatever option is highlighted right now, in any phase, so a caller still sees the
        /// last highlighted cursor after the player has moved past this step.
        /// </summary>
        public Cursor.tiposDeCursor TipoCursorSeleccionado
        {
            get { return menuSeleccionCursor.listaCursores[menuSeleccionCursor.Seleccion]; }
        }
        public Game1.tiposDeJuego TipoJuegoSeleccionado
        {
            get { return menuSeleccionJuego.listaTiposJuego[menuSeleccionJuego.Seleccion]; }
        }
        public Game1.tiposDeAtaque TipoAtaqueSeleccionado
        {
            get { return menuSeleccionAtaque.listaTiposAtaque[menuSeleccionAtaque.Seleccion]; }
        }

        /// <summary>
        /// Taken straight from the speed menu, which works out the multiplier itself.
        /// </summary>
        public float MultiplicadorVelocidad
        { 
            get { return menuSeleccionVelocidad.MultiplicadorVelocidad; }
        }

        Vector2 coordenada;
        /// <summary>
        /// One fade level per phase, each kept between 0 and 1; entries 0 to 3 scale the four
        /// panels in Draw, and entry 4 belongs to the ready phase, which has no panel.
        /// </summary>
        float[] visibilidadNormalizada;
        /// <summary>
        /// Fade step applied per Update, so going from fully hidden to fully shown takes 20 updates
        /// (20 × 0.05 = 1).
        /// </summary>
        float velocidadVisibilidad = 0.05f;

        Pantalla pantallaPertenezco;

        /// <summary>
        /// Copied from Game1's static fields when the instance is created, so Game1 must have set
        /// them before any MenuSeleccionCustom is built.
        /// </summary>
        DrawHelper drawHelper = Game1.drawHelper;
        EntradaHelper entrada = Game1.entrada;
        SpriteBatch spriteBatch = Game1.spriteBatch;

        public MenuSeleccionCustom(Vector2 coordenada, Pantalla pantallaPertenezco)
        {
            this.coordenada = coordenada;
            this.pantallaPertenezco = pantallaPertenezco;

            menuSeleccionCursor = new MenuSeleccionCursor(1f);
            menuSeleccionJuego = new MenuSeleccionTipoJuego(1f);
            menuSeleccionAtaque = new MenuSeleccionTipoAtaque(1f);
            menuSeleccionVelocidad = new MenuSeleccionVelocidad(Game1.fuenteCartelicos, coordenada, JustificacionTexto.Centro, new TransicionOpacidad());

            // All fades start at 0, so the first panel fades in over the first updates instead of
            // appearing at once.
            visibilidadNormalizada = new float[5];
        }

        /// <summary>
        /// Meant to run once per frame. The three icon menus get their own Update on every call
        /// whatever the phase; after that only the current phase's fade, prompt and input are
        /// processed, and a phase changed by input takes effect on the next call.
        /// </summary>
        public void Update(Parrafo parrafo, PlayerIndex playerIndex)
        {
            menuSeleccionCursor.Update();
            menuSeleccionJuego.Update();
            menuSeleccionAtaque.Update();

            switch (faseSeleccion)
            {
                case FaseSeleccion.elejirCursor:
                    AjustaVisibilidad(0);
                    ElejirCursor(parrafo, playerIndex);
                    break;

                case FaseSeleccion.elejirJuego:
                    AjustaVisibilidad(1);
                    ElejirJuego(parrafo, playerIndex);
                    break;

                case FaseSeleccion.elejirAtaque:
                    AjustaVisibilidad(2);
                    ElejirAtaque(parrafo, playerIndex);
                    break;

                case FaseSeleccion.elejirDificultad:
                    AjustaVisibilidad(3);
                    ElejirDificultad(parrafo, playerIndex);
                    break;

                case FaseSeleccion.listo:
                    AjustaVisibilidad(4);
                    Listo(parrafo, playerIndex);
                    break;
            }
        }

        /// <summary>
        /// Clears and refills the paragraph on every call, so the prompt always matches the current
        /// phase and entries never pile up.
        /// </summary>
        private void ElejirCursor(Parrafo parrafo, PlayerIndex playerIndex)
        {
            parrafo.BorraLasEntradas();
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir01_selecciona, Color.Bisque);
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir02_tu, Color.Bisque);
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.cursor, Color.Bisque);
            EntradaHelper(menuSeleccionCursor, playerIndex);
        }

        private void ElejirJuego(Parrafo parrafo, PlayerIndex playerIndex)
        {
            parrafo.BorraLasEntradas();
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir01_selecciona, Color.Bisque);
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir02_tu, Color.Bisque);
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.juego, Color.Bisque);

            EntradaHelper(menuSeleccionJuego, playerIndex);
        }
        private void ElejirAtaque(Parrafo parrafo, PlayerIndex playerIndex)
        {
            parrafo.BorraLasEntradas();
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir01_selecciona, Color.Bisque);
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir02_tu, Color.Bisque);
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.ataque, Color.Bisque);
            EntradaHelper(menuSeleccionAtaque, playerIndex);
        }
        private void ElejirDificultad(Parrafo parrafo, PlayerIndex playerIndex)
        {
            parrafo.BorraLasEntradas();
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir01_selecciona, Color.Bisque);
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.elegir02_tu, Color.Bisque);
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.velocidad, Color.Bisque);
            EntradaHelper(menuSeleccionVelocidad, playerIndex);
        }
        /// <summary>
        /// The ready phase only shows the Preparado prompt and listens for B, so A no longer
        /// advances and the phase stays at listo until the player steps back.
        /// </summary>
        private void Listo(Parrafo parrafo, PlayerIndex playerIndex)
        {
            parrafo.BorraLasEntradas();
            parrafo.AñadeEntrada(Game1.fuenteCartelicos, Strings.Preparado, Color.Bisque);
            EntradaHelper(playerIndex);
        }

        /// <summary>
        /// Checks buttons in a fixed priority (up, down, B, A) and returns after the first one
        /// pressed, so at most one action happens per call. Up and down move the icon menu's
        /// highlight; B and A change the phase instead.
        /// </summary>
        private void EntradaHelper(MenuIconos menu, PlayerIndex playerIndex)
        {
            if (entrada.Arriba(playerIndex))
            {
                menu.HaPulsadoArriba();
                return;
            }

            if (entrada.Abajo(playerIndex))
            {
                menu.HaPulsadoAbajo();
                return;
            }

            if (entrada.B(playerIndex))
            {
                // Enum arithmetic: from elejirCursor this yields -1, a value with no name, which
                // the check below catches.
                faseSeleccion--;

                if (faseSeleccion < 0)
                {
                    // Leaving goes through the screen manager, which is given the new main menu
                    // screen together with the owning screen.
                    Game1.gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(Game1.gestorPantallas), pantallaPertenezco);
                }
                return;
            }

            if (entrada.A(playerIndex))
            {
                // From elejirDificultad this reaches listo, which is handled by the overload that
                // reads only B, so the phase cannot go past it.
                faseSeleccion++;
                return;
            }
        }
        /// <summary>
        /// Same button priority and phase rules as the MenuIconos overload; the speed menu comes
        /// through here and moves its highlight with SubeSeleccion and BajaSeleccion.
        /// </summary>
        private void EntradaHelper(Menu menu, PlayerIndex playerIndex)
        {
            if (entrada.Arriba(playerIndex))
            {
                menu.SubeSeleccion();
                return;
            }

            if (entrada.Abajo(playerIndex))
            {
                menu.BajaSeleccion();
                return;
            }

            if (entrada.B(playerIndex))
            {
                faseSeleccion--;

                if (faseSeleccion < 0)
                {
                    Game1.gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(Game1.gestorPantallas), pantallaPertenezco);
                }
                return;
            }

            if (entrada.A(playerIndex))
            {
                faseSeleccion++;
                return;
            }
        }

        /// <summary>
        /// Used only in the ready phase, where there is no menu to move, so B is the only button
        /// read.
        /// </summary>
        private void EntradaHelper(PlayerIndex playerIndex)
        {
            if (entrada.B(playerIndex))
            {
                faseSeleccion--;

                if (faseSeleccion < 0)
                {
                    Game1.gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(Game1.gestorPantallas), pantallaPertenezco);
                }
                return;
            }
        }

        /// <summary>
        /// Places the three icon panels at the given coordinate, then draws each with the global
        /// fade times its own phase fade. Must be called while the shared SpriteBatch is open: it
        /// ends the batch before drawing the speed menu and begins it again with alpha blending
        /// afterwards, leaving it open for the caller.
        /// </summary>
        public void Draw(Vector2 coordenada, float visibilidadNormalizadaGlobal, Pantalla.EstadosPantalla estadoPantalla)
        {
            menuSeleccionCursor.coordenadaOrigenPanel = coordenada;
            menuSeleccionJuego.coordenadaOrigenPanel = coordenada;
            menuSeleccionAtaque.coordenadaOrigenPanel = coordenada;
            menuSeleccionCursor.Draw(spriteBatch, coordenada, visibilidadNormalizadaGlobal * visibilidadNormalizada[0]);
            menuSeleccionJuego.Draw(spriteBatch, coordenada, visibilidadNormalizadaGlobal * visibilidadNormalizada[1]);
            menuSeleccionAtaque.Draw(spriteBatch, coordenada, visibilidadNormalizadaGlobal * visibilidadNormalizada[2]);
            spriteBatch.End();
            menuSeleccionVelocidad.Draw(coordenada, visibilidadNormalizadaGlobal * visibilidadNormalizada[3], estadoPantalla);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
        }
    
        /// <summary>
        /// Raises the given phase's fade by one step and lowers all the others, clamping each to
        /// 0..1. For example, on the first update after moving from cursor to game type, entry 0
        /// drops from 1 to 0.95 and entry 1 rises from 0 to 0.05, so the two panels cross-fade.
        /// </summary>
        private void AjustaVisibilidad(int indice)
        {
            for (int i = 0; i < visibilidadNormalizada.Length; i++)
            {
                if (i == indice)
                {
                    visibilidadNormalizada[i] += velocidadVisibilidad;
                }
                else
                {
                    visibilidadNormalizada[i] -= velocidadVisibilidad;
                }

                visibilidadNormalizada[i] = MathHelper.Clamp(visibilidadNormalizada[i], 0, 1); 
            }
        }

        /// <summary>
        /// Returns the label for the option highlighted in the cursor, game or attack phase. In the
        /// speed and ready phases, or for a value not matched below, it returns an empty string.
        /// </summary>
        public string TextoEnMarcadorHelper()
        {
            string texto = "";

            switch (faseSeleccion)
            {
                case FaseSeleccion.elejirCursor:

                    Cursor.tiposDeCursor cursor = TipoCursorSeleccionado;
                    switch (cursor)
                    {
                        case Cursor.tiposDeCursor.UnBloque:
                            texto = Strings.unBloque;
                            break;
                        case Cursor.tiposDeCursor.UnBloqueMovil:
                            texto = Strings.unBloqueMovil;
                            break;
                        case Cursor.tiposDeCursor.DosBloques:
                            texto = Strings.dosBloques;
                            break;
                        case Cursor.tiposDeCursor.CuatroBloques:
                            texto = Strings.cuatroBloques;
                            break;
                        case Cursor.tiposDeCursor.SeisBloques:
                            texto = Strings.seisBloques;
                            break;
                    }

                    break;
                case FaseSeleccion.elejirJuego:

                    Game1.tiposDeJuego juego = TipoJuegoSeleccionado;
                    
                    switch (juego)
                    {
                        case Game1.tiposDeJuego.DosConnectadas:
                            texto = Strings.dosConectadas;
                            break;
                        case Game1.tiposDeJuego.TresConectadas:
                            texto = Strings.tresConectadas;
                            break;
					    case Game1.tiposDeJuego.CuatroConectadas:
                            texto = Strings.cuatroConectadas;
                            break;
                        case Game1.tiposDeJuego.CincoConectadas:
                            texto = Strings.cincoConectadas;
                            break;
					    case Game1.tiposDeJuego.TresEnLinea:
                            texto = Strings.tresEnLinea;
                            break;
                        case Game1.tiposDeJuego.CuatroEnLinea:
                            texto = Strings.cuatroEnLinea;
                            break;
					    case Game1.tiposDeJuego.CincoEnLinea:
                            texto = Strings.cincoEnLinea;
                            break;
                        case Game1.tiposDeJuego.SeisEnLinea:
                            texto = Strings.seisEnLinea;
                            break;
                        case Game1.tiposDeJuego.DosPorDos:
                            texto = Strings.dosPorDos;
                            break;
                    }

                    break;
                case FaseSeleccion.elejirAtaque:

                    Game1.tiposDeAtaque ataque = TipoAtaqueSeleccionado;
                    
                    switch (ataque)
                    {
                        case Game1.tiposDeAtaque.Diamante:
                            texto = Strings.diamantes;
                            break;
                        case Game1.tiposDeAtaque.PiezasEncapsuladas:
                            texto = Strings.piezasEncapsuladas;
                            break;
                        case Game1.tiposDeAtaque.PiezasGrises:
                            texto = Strings.piezasGrises;
                            break;
                        case Game1.tiposDeAtaque.PiezasTemporizadas:
                            texto = Strings.piezasTemporizadas;
                            break;
                        case Game1.tiposDeAtaque.RelojBomba:
                            texto = Strings.relojBomba;
                            break;
                        case Game1.tiposDeAtaque.Rocas:
                            texto = Strings.rocas;
                            break;
                        case Game1.tiposDeAtaque.RocasCongeladas:
                            texto = Strings.rocasCongeladas;
                            break;
                    }

                    break;
            }
            
            return texto;
        }
    }
}
