/*
 * Runs a one-player arcade match: a human panel on the left against an AI panel on the right,
 * built from character data and sharing one random seed. Subclasses fill datosTuPersonaje and
 * datosEnemigo in RelacionaDatosPersonajesSegunJuego. Each constructor calls it before
 * ConstructorHelper builds the scoreboards, life bars and panels from that data. Every frame
 * updates both sides and marks the other panel Ganador when one reaches GameOver. After a wait,
 * the player's A press calls JugadorGameOver or JugadorGanador, which subclasses extend to pick
 * the next screen. Start, the Guide or a disconnected pad opens a pause pop-up that can leave for
 * the main menu.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Pantallas.PantallasDeMenu;
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Juego;
namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Pantalla de juego del Another Puzzle
    /// </summary>
    public abstract class PantallaJuegoArcade : Pantalla2Paneles
    {
        protected Gamer gamer;//El Gamer que está conectado, puede ser un SignedInGamer o un NetworkGamer
       
        /// <summary>
        /// Index 0 is the player and 1 the AI; the update loop and the (i + 1) % 2 rival lookup
        /// rely on that order.
        /// </summary>
        private List<PanelDePiezas> paneles = new List<PanelDePiezas>();//Lista en la que guardaremos los dos paneles de juego
        protected GestorPartidaArcade gestorArcade;

        protected GestorDatosDePersonajes.DatosDePersonaje datosTuPersonaje;
        protected GestorDatosDePersonajes.DatosDePersonaje datosEnemigo;
        
        private Estadisticas estadisticasDelJugador;
        private DrawHelper drawHelper = Game1.drawHelper;
        private Marcadores[] marcador = new Marcadores[2];
        protected PanelDePiezas panelJugador;
        protected PanelDePiezas_AI panelEnemigo;
        private BarraDeVida[] barraDeVida = new BarraDeVida[2];

        /// <summary>
        /// Counts up from 0 only while the player's panel is in GameOver or Ganador.
        /// </summary>
        private int contadorFotogramas = 0;
        /// <summary>
        /// A presses are ignored until the counter exceeds this, so the first accepted frame is the
        /// 121st counted.
        /// </summary>
        private int tiempoEspera = 120;

        /// <summary>
        /// Bonus added to the panel score on a win, before the total is stored in gestorArcade.
        /// </summary>
        private const int puntosAlGanar = 1000;
        #region METODOS


        public PantallaJuegoArcade(Gamer gamer,GestorPartidaArcade gestorArcade, GestorPantallas gestorPantallas)
            : base(gestorPantallas)
        {
            GamerID.LimpiaLista();
            this.gamer = gamer;
            this.gestorArcade = gestorArcade;
            #region Juego
            estadisticasDelJugador = new Estadisticas();//Las estadisticas del jugador empiezan a cero
            // Runs the subclass hook before ConstructorHelper because the helper reads both
            // character data fields, which this constructor never sets itself. As a virtual call
            // from a base constructor, it runs before the subclass constructor body but after
            // gestorArcade is assigned.
            RelacionaDatosPersonajesSegunJuego();
            ConstructorHelper();
            #endregion
        }
        
        public PantallaJuegoArcade(Gamer gamer, GestorPartidaArcade gestorArcade, GestorPantallas gestorPantallas,GestorDatosDePersonajes.DatosDePersonaje datosTuPersonaje)
            : base(gestorPantallas)
        {
            GamerID.LimpiaLista();
            this.gamer = gamer;
            this.gestorArcade = gestorArcade;

            this.datosTuPersonaje = datosTuPersonaje;
            #region Juego
            // This overload fixes the enemy from the arcade's current character and seeds the
            // score from the arcade total. The hook still runs afterwards and can change the data.
            datosEnemigo = gestorArcade.DatosPersonajeActual();
            estadisticasDelJugador = new Estadisticas();//Las estadisticas del jugador empiezan a cero
            estadisticasDelJugador.AumentaPuntos(gestorArcade.PuntosJugador);//Pero la puntuación en el arcade debe ser la del gestorArcade
            RelacionaDatosPersonajesSegunJuego();
            ConstructorHelper();
            #endregion
        }

        private void ConstructorHelper()
        {
            // A fresh seed is drawn for each match, so a rebuilt screen gets a new sequence.
            int semillaArtificial = new Random().Next();
            // The player's scoreboard starts from gestorArcade.PuntosJugador. The AI's shows the
            // stage, for example "Stage 3" when NumeroEnemigoActual returns 3.
            marcador[0] = new Marcadores(Marcadores.Justificacion.Izquierda, drawHelper.TexturaSegunPersonaje(datosTuPersonaje.personaje), datosTuPersonaje.tipoJuego, datosTuPersonaje.tipoAtaque, gestorArcade.PuntosJugador);
            barraDeVida[0] = new BarraDeVida();
            marcador[1] = new Marcadores(origenMarcadores[1], Marcadores.Justificacion.Derecha, drawHelper.TexturaSegunPersonaje(datosEnemigo.personaje), datosEnemigo.tipoJuego, datosEnemigo.tipoAtaque, "Stage " + gestorArcade.NumeroEnemigoActual());
            barraDeVida[1] = new BarraDeVida();
            panelJugador = new PanelDePiezas(   6,
                                                12,
                                                datosTuPersonaje.tipoCursor,
                                                datosTuPersonaje.tipoAtaque,
                                                datosTuPersonaje.tipoJuego,
                                                gamer,
                                                datosTuPersonaje.numeroColores,
                                                semillaArtificial,//Ambos paneles comparten la misma semilla de aleatoriedad
                                                datosTuPersonaje.bloquesPorCadena,
                                                marcador[0],estadisticasDelJugador);
            // The AI panel gets the current personality and its own new Estadisticas, so nothing
            // it scores lands in estadisticasDelJugador.
            panelEnemigo = new PanelDePiezas_AI(gestorArcade.PersonalidadActual(),
                                                6,
                                                12,
                                                datosEnemigo.tipoCursor,
                                                datosEnemigo.tipoAtaque,
                                                datosEnemigo.tipoJuego,
                                                datosEnemigo.numeroColores,
                                                semillaArtificial,
                                                datosEnemigo.bloquesPorCadena,
                                                marcador[1],
                                                new Estadisticas()
                                               );
            // Difficulty adjustments are applied to both panels after they are built.
            gestorArcade.ModificaPanelSegunDificultad(panelJugador);
            gestorArcade.ModificaPanelSegunDificultad(panelEnemigo);
            paneles.Add(panelJugador);paneles.Add(panelEnemigo);
        }
        protected virtual void RelacionaDatosPersonajesSegunJuego()
        {
        }
        #region SOBRECARGA
        /// <summary>
        /// Update
        /// </summary>
        public override void PantallaActiva()
        {
            base.PantallaActiva();
            #region ACTULIZAR PANELESYMARCADORES
            // Updates panel, life bar and scoreboard in that order, so the bar and scoreboard read
            // this frame's panel state. A panel in GameOver forces its rival to Ganador: if the AI
            // at i = 1 loses, paneles[0] wins.
            for (int i = 0; i < 2; i++)
            {
                paneles[i].Update();
                barraDeVida[i].Update(paneles[i]);
                marcador[i].Update(paneles[i]);
                if (paneles[i].estadoDelPanel == PanelDePiezas.EstadosDelPanel.GameOver)
                {
                    paneles[(i + 1) % 2].estadoDelPanel = PanelDePiezas.EstadosDelPanel.Ganador;
                }
            }
            // Only the player's panel ends the round for this screen. In either end state the
            // counter grows each frame. Past tiempoEspera, an A press on the signed-in gamer's pad
            // hands over to the loss or win handler.
            switch (panelJugador.estadoDelPanel)
            {
                case PanelDePiezas.EstadosDelPanel.GameOver:
                    contadorFotogramas++;
                    if (contadorFotogramas > tiempoEspera)
                    {
                        EntradaHelper entrada = Game1.entrada;
                        if (entrada.A((gamer as SignedInGamer).PlayerIndex))
                        {
                            JugadorGameOver();
                        }
                    }
                    break;
                case PanelDePiezas.EstadosDelPanel.Ganador:
                    contadorFotogramas++;
                    if (contadorFotogramas > tiempoEspera)
                    {
                        EntradaHelper entradaGanador = Game1.entrada;
                        if (entradaGanador.A((gamer as SignedInGamer).PlayerIndex))
                        {
                            JugadorGanador();
                        }
                    }
                    break;
                default:
                    break;
            }
            #endregion
            #region EVENTOS POP UP PAUSA Y PAUSADO
            // Start on the menu profile's pad, or the Guide being shown, opens a pause pop-up;
            // accepting it leaves the match for the main menu.
            if (!gestorPantallas.juegoPausado)
            {
                if (Game1.entrada.PulsadoUnaVez(Buttons.Start, Game1.profileManager.ProfileMenus.gamer.PlayerIndex) || Guide.IsVisible)
                {
                    PantallaMenuPopUP pantallaPausa = new PantallaMenuPopUP(true, Game1.profileManager.ProfileMenus, Strings.juegoPausadoVolverMenu, gestorPantallas);
                    pantallaPausa.EventoAceptar += new EventHandler<EventArgs>(VolverMenuPrincipal);
                    gestorPantallas.AñadePantalla(pantallaPausa);
                }
            }
            // A disconnected player pad opens the same pop-up when the game is not already paused.
            if (!gestorPantallas.juegoPausado)
            {
                if (GamePad.GetState(panelJugador.playerIndex).IsConnected == false)
                {
                    PantallaMenuPopUP popUp = new PantallaMenuPopUP(true, Game1.profileManager.ProfileMenus, Strings.juegoPausadoVolverMenu, gestorPantallas);
                    popUp.EventoAceptar += new EventHandler<EventArgs>(VolverMenuPrincipal);
                    gestorPantallas.AñadePantalla(popUp);
                }
            }
            #endregion
        }

        /// <summary>
        /// Disposes both panels before replacing this screen with the main menu.
        /// </summary>
        private void VolverMenuPrincipal(object sender, EventArgs e)
        {
            panelJugador.Dispose();
            panelEnemigo.Dispose();
            gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(gestorPantallas), this);
        }
        /// <summary>
        /// Merges this match's panel statistics into the gamer's profile and saves before asking
        /// whether to retry. Accepting goes to ReintentarJuego.
        /// </summary>
        protected virtual void JugadorGameOver()
        {
            Profile p = Game1.profileManager.GetProfile(gamer);
            p.Estadisticas.CombinaOtraEstadistica(panelJugador.estadisticas);
            p.DoSaveGame();
            PantallaMenuPopUP popUpReintentar = new PantallaMenuPopUP(true, p, Strings.intentarOtraVez, gestorPantallas);

            popUpReintentar.EventoAceptar += new EventHandler<EventArgs>(ReintentarJuego);
            popUpReintentar.EventoCancelar += new EventHandler<EventArgs>(MostrarEstadisticasYMenuPrincipal);//Si no quiere reintentar verá las estadisticas y se irá al menú principal

            gestorPantallas.AñadePantalla(popUpReintentar);
        }
        /// <summary>
        /// Resets the arcade score to zero and disposes both panels. The base opens no new screen;
        /// PantallaJuegoArcadeMIX follows this with its own.
        /// </summary>
        protected virtual void ReintentarJuego(object sender, EventArgs e)
        {
            gestorArcade.ActualizaPuntos(0);
            panelJugador.Dispose();
            panelEnemigo.Dispose();
        }
        /// <summary>
        /// Chains last-game statistics into the main menu and switches to them. Only after that are
        /// the panels disposed.
        /// </summary>
        private void MostrarEstadisticasYMenuPrincipal(object sender, EventArgs e)
        {
            PantallaMenuPrincipal menu = new PantallaMenuPrincipal(gestorPantallas);
            PantallaEstadisticasUnJugador estadisticas = new PantallaEstadisticasUnJugador(Game1.profileManager.GetProfile(gamer), PantallaEstadisticasUnJugador.TipoEstadistica.ultimoJuego, gestorPantallas, panelJugador.estadisticas, menu);
            gestorPantallas.CambiaPantalla(estadisticas, this);
            panelJugador.Dispose();
            panelEnemigo.Dispose();
        }

        /// <summary>
        /// Adds the win bonus before storing the total in gestorArcade and merging into the
        /// profile, so both include it: a panel at 4200 stores 5200. The base only saves and
        /// disposes; overrides choose the next screen.
        /// </summary>
        protected virtual void JugadorGanador()
        {
            panelJugador.estadisticas.AumentaPuntos(puntosAlGanar);
            gestorArcade.ActualizaPuntos(panelJugador.estadisticas.puntos);
            Profile p = Game1.profileManager.GetProfile(gamer);
            p.Estadisticas.CombinaOtraEstadistica(panelJugador.estadisticas);
            p.DoSaveGame();
            panelJugador.Dispose();
            panelEnemigo.Dispose();
        }
        /// <summary>
        /// Chains last-game statistics, then credits, then a new main menu. The credits' menu is
        /// built with Game1.gestorPantallas, not this screen's field.
        /// </summary>
        protected void FinalDelJuego()
        {
            PantallaCreditos pantallaCreditos = new PantallaCreditos(true, new PantallaMenuPrincipal(Game1.gestorPantallas));

            PantallaEstadisticasUnJugador estadisticas = new PantallaEstadisticasUnJugador(Game1.profileManager.GetProfile(gamer), PantallaEstadisticasUnJugador.TipoEstadistica.ultimoJuego, gestorPantallas, panelJugador.estadisticas,pantallaCreditos);
            gestorPantallas.CambiaPantalla(estadisticas, this);
        }
        /// <summary>
        /// Draw
        /// </summary>
        public override void Draw()
        {
            // Scoreboards, bars and panels are skipped while the screen fades out. Otherwise each
            // side's coordinates are set from the base's origins before scoreboard, life bar and
            // panel are drawn.
            base.Draw();
            for (int i = 0; i < 2; i++)
            {
                if (estadoPantalla != EstadosPantalla.TransicionOFF)
                {
                    marcador[i].CoordenadaGrafica = i==0 ? OrigenMarcadores0 : OrigenMarcadores1;
                    paneles[i].coordenadaGraficaDelPanel = i==0 ? OrigenPanel0: OrigenPanel1;
                    marcador[i].Draw(origenMarcadores[i],TransicionNormalizada);
                    barraDeVida[i].Draw(origenBarra[i]);
                    paneles[i].Draw(origenPanel[i]);
                }
            }
        }
        #endregion
        #endregion
    }
}
