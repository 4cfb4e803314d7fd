/*
 * Runs a two-player match screen. The constructor builds a scoreboard, life bar and piece panel
 * for each side, and each frame PantallaActiva updates the panels before the bars and scoreboards
 * that read them. When one panel reaches GameOver the other is marked Ganador. After a short wait,
 * an A press by the player of a finished panel ends the match through the overridable
 * JugadorGameOver. A Start press, the system guide or an unplugged pad opens a pause popup, and
 * accepting it disposes both panels and returns to the main menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Juego;
using Another_Puzzle_LIVE.Juego.Network;
using Another_Puzzle_LIVE.Utils;

namespace Another_Puzzle_LIVE
{
    public abstract class PantallaJuegoMultiBASE :Pantalla2Paneles
    {
        DrawHelper drawHelper = Game1.drawHelper;
        
        /// <summary>
        /// Per-side data is kept in parallel arrays, with index 0 for the left player and index 1
        /// for the right, matching the justification and drawing origins chosen later.
        /// </summary>
        protected GestorDatosDePersonajes.DatosDePersonaje[] datosJugador = new GestorDatosDePersonajes.DatosDePersonaje[2];
        protected Gamer[] jugador = new Gamer[2];
        PanelDePiezas[] panel = new PanelDePiezas[2];
        Marcadores[] marcador = new Marcadores[2];
        BarraDeVida[] barraDeVida = new BarraDeVida[2];

        protected Estadisticas[] estadisticas = new Estadisticas[2];

        /// <summary>
        /// Both sides share this counter, which rises once per finished panel per frame, so it
        /// grows by two in a frame where both panels are in an end state.
        /// </summary>
        int contadorFotogramas = 0;
        /// <summary>
        /// The counter must exceed this threshold before an A press can end the match; if both
        /// panels stay finished, that takes about 60 frames.
        /// </summary>
        int tiempoEspera =120;        
        public PantallaJuegoMultiBASE(Gamer jugadorIzquierda,
                                    Gamer jugadorDerecha,
                                    GestorPantallas gestorPantallas,
                                    GestorDatosDePersonajes.DatosDePersonaje datosJugadorIzquierda,
                                    GestorDatosDePersonajes.DatosDePersonaje datosJugadorDerecha,
                                    float multiplicadorVelocidadIzquierda,
                                    float multiplicadorVelocidadDerecha)
            :base (gestorPantallas)
        {
            GamerID.LimpiaLista();

            jugador[0] = jugadorIzquierda;
            jugador[1] = jugadorDerecha;

            datosJugador[0] = datosJugadorIzquierda;
            datosJugador[1] = datosJugadorDerecha;

            estadisticas[0] = new Estadisticas();
            estadisticas[1] = new Estadisticas();

            // The panels only exist after ConstructorHelper, so the speed multipliers must be
            // applied after it. Both the starting scroll speed and its per-frame increase are
            // scaled, so a multiplier of 2 doubles the starting speed and also the rate at which
            // it rises.
            ConstructorHelper();
            panel[0].velocidadEscrolVertical *= multiplicadorVelocidadIzquierda;
            panel[0].incrementoVelocidadEscrolHaciaArribaPorFotograma *= multiplicadorVelocidadIzquierda;

            panel[1].velocidadEscrolVertical *= multiplicadorVelocidadDerecha;
            panel[1].incrementoVelocidadEscrolHaciaArribaPorFotograma *= multiplicadorVelocidadDerecha;
            

        }
        void ConstructorHelper()
        {
            // One seed is drawn here and handed to both panels, so the two sides start from the
            // same random seed rather than each making its own.
            Random r = new Random();
            int semillaCompartida = r.Next();

            for (int i = 0; i < 2; i++)
            {
                // The scoreboard is built before the panel because the panel constructor receives
                // it.
                marcador[i] = new Marcadores(
                   (i == 0 ? Marcadores.Justificacion.Izquierda : Marcadores.Justificacion.Derecha),
                    Game1.profileManager.GetProfile(jugador[i]).GamerPicture, 
                    datosJugador[i].tipoJuego,
                    datosJugador[i].tipoAtaque,
                    0);

                barraDeVida[i] = new BarraDeVida();

                   panel[i] = new PanelDePiezas(
                    6, 12,// columnas, filas,

                    datosJugador[i].tipoCursor,
                    datosJugador[i].tipoAtaque,
                    datosJugador[i].tipoJuego,
                    jugador[i],
                    datosJugador[i].numeroColores,

                    semillaCompartida,

                    datosJugador[i].bloquesPorCadena,
                    marcador[i],//Marcador

                    estadisticas[i]);
            }
        }
        
        public override void PantallaActiva()
        {
            base.PantallaActiva();
            
            for (int i = 0; i < 2; i++)
            {
                //Eventos de juego
                panel[i].Update();
                // The bar and scoreboard are updated after the panel so they read this frame's
                // panel state.
                barraDeVida[i].Update(panel[i]);
                marcador[i].Update(panel[i]);


                //Eventos pantalla
                if (panel[i].estadoDelPanel == PanelDePiezas.EstadosDelPanel.GameOver)
                {
                    // (i + 1) % 2 picks the opponent: 0 becomes 1 and 1 becomes 0.
                    panel[(i + 1) % 2].estadoDelPanel = PanelDePiezas.EstadosDelPanel.Ganador;
                }

                if (panel[i].estadoDelPanel == PanelDePiezas.EstadosDelPanel.GameOver
                    || panel[i].estadoDelPanel == PanelDePiezas.EstadosDelPanel.Ganador)
                {
                    contadorFotogramas++;

                    if (contadorFotogramas > tiempoEspera)
                    {
                        EntradaHelper entrada = Game1.entrada;
                        // Only the gamer who owns this finished panel can confirm, read through
                        // that gamer's PlayerIndex. The return skips the rest of the frame,
                        // including the pause check that reads both panels after they have been
                        // disposed.
                        if (entrada.A((jugador[i] as SignedInGamer).PlayerIndex))
                        {
                            JugadorGameOver();
                            return;
                        }
                    }
                }
            } //Fin for i

            if (!gestorPantallas.juegoPausado)
            {
                Profile profilePause;
                // The pause opens when the menu player presses Start, when the system guide is
                // showing, or when either panel's pad is disconnected.
                if(Game1.entrada.PulsadoUnaVez(Microsoft.Xna.Framework.Input.Buttons.Start, Game1.profileManager.PlayerIndexMenu)
                    ||Guide.IsVisible 
                    ||!Microsoft.Xna.Framework.Input.GamePad.GetState(panel[0].playerIndex).IsConnected
                    || !Microsoft.Xna.Framework.Input.GamePad.GetState(panel[1].playerIndex).IsConnected)
                {
                    profilePause = null;
                    // The popup goes to the owner of a disconnected pad, checking the left side
                    // first; only when both pads are connected does the menu profile own it.
                    if (!Microsoft.Xna.Framework.Input.GamePad.GetState(panel[0].playerIndex).IsConnected)
                        profilePause = Game1.profileManager.GetProfile(panel[0].jugador);
                    else if (!Microsoft.Xna.Framework.Input.GamePad.GetState(panel[1].playerIndex).IsConnected)
                        profilePause = Game1.profileManager.GetProfile(panel[1].jugador);
                    else
                        profilePause = Game1.profileManager.ProfileMenus;
                    
                    Pantallas.PantallaMenuPopUP pausa = new Pantallas.PantallaMenuPopUP(true, profilePause,Strings.juegoPausadoVolverMenu, gestorPantallas);
                    // Accepting the popup leaves the match for the main menu; no handler is
                    // attached here for any other outcome.
                    pausa.EventoAceptar += new EventHandler<EventArgs>(VolverMenuPrincipal);
                    gestorPantallas.AñadePantalla(pausa);
                }
            }
        }
        void VolverMenuPrincipal(object sender, EventArgs e)
        {
            panel[0].Dispose();
            panel[1].Dispose();
            gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(gestorPantallas), this);
            return;

        }
        /// <summary>
        /// Merges each panel's statistics into that player's profile, saves the profile and
        /// disposes the panel. It does not change screen itself, and derived screens can override
        /// it to extend what happens when the match ends.
        /// </summary>
        protected virtual void JugadorGameOver()
        {

            for (int i = 0; i < 2; i++)
            {
                Profile perfil = Game1.profileManager.GetProfile(jugador[i]);
                perfil.Estadisticas.CombinaOtraEstadistica(panel[i].estadisticas);
                perfil.DoSaveGame();

                panel[i].Dispose(); 
            }
        }
        public override void Draw()
        {
 	         base.Draw();
             for(int i = 0; i < 2; i++)			
             {
				// The origins come from the base two-panel screen, and only the scoreboard takes
				// the transition value.
				marcador[i].Draw(origenMarcadores[i],TransicionNormalizada);
                barraDeVida[i].Draw(origenBarra[i]);
                panel[i].Draw(origenPanel[i]);
            }
        }
    }
}
