/*
 * Drives the arcade modes and the demonstration through the menus, as a user with pad One would.
 * AlArcade walks from the main menu to the easiest difficulty of a mode. Partida then waits for
 * the versus intro and for the arcade screen whose player panel is playing. Pierde and
 * PulsaAlTerminar end a game from inside. Every test reads the arcade manager through reflection
 * to check which rival of the ladder comes next, the points and the characters on each side.
 */
using System.Linq;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Pantallas.PantallasDeMenu;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Another_Puzzle_LIVE.Tests
{
    public partial class JuegoTests
    {
        // Entries of the single-player menu.
        const int kaos = 0, mixto = 1, normal = 2;

        /// <summary>Main menu -> Solo -> the mode -> the easiest difficulty.</summary>
        void AlArcade(int modo)
        {
            // Signs pad One in, or restores the main menu, so the walk starts from the same place
            // whatever screen the previous test left.
            juego.AlMenuPrincipal();
            juego.Elige(0);
            juego.Activa<PantallaMenuSinglePlayer>();
            // The mode is the index in the Solo menu (kaos 0, mixto 1, normal 2), reached with
            // that many DPadDown presses before A.
            juego.Elige(modo);
            juego.Activa<PantallaMenuElegirDificultad>();
            juego.Elige(0);
        }

        [Fact]
        public void ElMenuSoloExplicaCadaModoConSuNombreEntreComillas()
        {
            juego.AlMenuPrincipal();
            juego.Elige(0);
            PantallaMenuSinglePlayer menu = juego.Activa<PantallaMenuSinglePlayer>();
            // Each Parrafo holds a list of menu entries whose first Texto is the paragraph's text.
            // The lambda runs on the game thread because it reads the screen's fields while frames
            // are running.
            string[] parrafos = juego.EnJuego(() => Juego.Campo<Parrafo[]>(menu, "parrafoSinglePlayer")
                .Select(p => Juego.Campo<System.Collections.Generic.List<Menu.EntradaMenu>>(p, "listadoMenu")[0].Texto).ToArray());
            Assert.StartsWith("\"Kaos\" mode:", parrafos[kaos]);
            Assert.StartsWith("\"Mixed\" mode:", parrafos[mixto]);
            Assert.StartsWith("\"Normal\" mode:", parrafos[normal]);
            // B goes back to the main menu, so the next test starts from a known screen.
            juego.Pulsa(PlayerIndex.One, Buttons.B);
            juego.Activa<PantallaMenuPrincipal>();
        }

        /// <summary>Waits for the arcade game, past the versus intro, with its panels playing.</summary>
        PantallaJuegoArcade Partida()
        {
            // The versus intro has to appear first; waiting for it keeps the previous arcade
            // screen, still active while it leaves, from being taken for the new one.
            juego.Espera(() => Game1.gestorPantallas.ListaPantallas.Exists(p => p is PantallaPresentacionVersus), "the versus intro");
            // Up to 60 seconds instead of the default 30, since the intro runs before the game
            // screen becomes active.
            PantallaJuegoArcade partida = juego.Activa<PantallaJuegoArcade>(60);
            juego.Espera(() => Panel(partida, "panelJugador").estadoDelPanel == PanelDePiezas.EstadosDelPanel.JuegoEnCurso, "the game under way");
            return partida;
        }

        /// <summary>The arcade modes with a character select: the first character, then the game.</summary>
        PantallaJuegoArcade PartidaEligiendoPersonaje<TSeleccion>(int modo) where TSeleccion : Pantalla
        {
            AlArcade(modo);
            juego.Activa<TSeleccion>();
            juego.Elige(0);
            return Partida();
        }

        static PanelDePiezas Panel(PantallaJuegoArcade partida, string cual)
        {
            return Juego.Campo<PanelDePiezas>(partida, cual);
        }

        /// <summary>
        /// Tops the panel out: its danger counter past the limit, so that its own game-over rule
        /// ends it on the next frame.
        /// </summary>
        void Pierde(PantallaJuegoArcade partida, string cual)
        {
            // The write runs on the game thread, between frames. The panel's own update then sees
            // the counter over its limit and moves to GameOver, so the end of the game follows the
            // game's usual path.
            juego.EnJuego(() => Panel(partida, cual).cercaniaALaMuerte = 361);
            juego.Espera(() => Panel(partida, cual).estadoDelPanel == PanelDePiezas.EstadosDelPanel.GameOver, cual + " game over");
        }

        /// <summary>Waits out the end of the game and presses A.</summary>
        void PulsaAlTerminar(PantallaJuegoArcade partida)
        {
            // The end screen takes A only after the frame counter passes the wait time; a press
            // any earlier would be read before it counts.
            juego.Espera(() => Juego.Campo<int>(partida, "contadorFotogramas") > Juego.Campo<int>(partida, "tiempoEspera"), "the end of the game");
            juego.Pulsa(PlayerIndex.One, Buttons.A);
        }

        [Fact]
        public void ArcadeNormalGanadoMuestraEstadisticasYPasaAlSiguienteRival()
        {
            PantallaJuegoArcade partida = PartidaEligiendoPersonaje<PantallaSeleccionJuegoNORMAL>(normal);
            // In the normal arcade the rival panel is driven by the AI, and the ladder starts at
            // rival 1.
            Assert.IsType<PanelDePiezas_AI>(Panel(partida, "panelEnemigo"));
            GestorPartidaArcade arcade = Juego.Campo<GestorPartidaArcade>(partida, "gestorArcade");
            Assert.Equal(1, arcade.NumeroEnemigoActual());

            Pierde(partida, "panelEnemigo");
            // Topping out the rival leaves the player's panel marked as the winner.
            Assert.Equal(PanelDePiezas.EstadosDelPanel.Ganador, juego.EnJuego(() => Panel(partida, "panelJugador").estadoDelPanel));
            PulsaAlTerminar(partida);
            juego.Activa<PantallaEstadisticasUnJugador>();
            juego.Pulsa(PlayerIndex.One, Buttons.A);
            // A win goes through the statistics screen into a new arcade screen. The manager read
            // before the win is the same object, and it now points at rival 2.
            Assert.NotSame(partida, Partida());
            Assert.Equal(2, arcade.NumeroEnemigoActual());
        }

        [Fact]
        public void ArcadePerdidoOfreceReintentarLaMismaFaseConLosPuntosAZero()
        {
            PantallaJuegoArcade partida = PartidaEligiendoPersonaje<PantallaSeleccionJuegoNORMAL>(normal);
            GestorPartidaArcade arcade = Juego.Campo<GestorPartidaArcade>(partida, "gestorArcade");
            // Points added before the loss let the retry show that they are cleared: 500 goes back
            // to 0.
            juego.EnJuego(() => { arcade.ActualizaPuntos(500); return 0; });

            Pierde(partida, "panelJugador");
            PulsaAlTerminar(partida);
            juego.Activa<PantallaMenuPopUP>();
            // A on the pop-up after a loss retries. The new screen shares the same manager, still
            // at rival 1.
            juego.Pulsa(PlayerIndex.One, Buttons.A);
            PantallaJuegoArcade otra = Partida();
            Assert.NotSame(partida, otra);
            Assert.Same(arcade, Juego.Campo<GestorPartidaArcade>(otra, "gestorArcade"));
            Assert.Equal(1, arcade.NumeroEnemigoActual());
            Assert.Equal(0, arcade.PuntosJugador);
        }

        [Fact]
        public void ArcadeKaosEnfrentaAlPersonajeDeLaEscalera()
        {
            PantallaJuegoArcade partida = PartidaEligiendoPersonaje<PantallaSeleccionJuegoKAOS>(kaos);
            Assert.IsType<PantallaJuegoArcadeKAOS>(partida);
            GestorPartidaArcade arcade = Juego.Campo<GestorPartidaArcade>(partida, "gestorArcade");
            // In kaos the rival's data is the same object as the ladder's current character, so
            // the rival comes from the ladder.
            Assert.Same(arcade.DatosPersonajeActual(), Juego.Campo<GestorDatosDePersonajes.DatosDePersonaje>(partida, "datosEnemigo"));
        }

        [Fact]
        public void ArcadeMixtoJuegaConElPersonajeDeLaEscalera()
        {
            // Mixed mode has no character select: the difficulty leads straight to the versus
            // intro, and the player's own character is the ladder's current one.
            AlArcade(mixto);
            PantallaJuegoArcade partida = Partida();
            Assert.IsType<PantallaJuegoArcadeMIX>(partida);
            GestorPartidaArcade arcade = Juego.Campo<GestorPartidaArcade>(partida, "gestorArcade");
            Assert.Equal(arcade.DatosPersonajeActual().personaje, Juego.Campo<GestorDatosDePersonajes.DatosDePersonaje>(partida, "datosTuPersonaje").personaje);

            // A full life bar is drawn whole, red from top to bottom.
            juego.EnJuego(() => { Juego.PonCampo(Juego.Campo<BarraDeVida[]>(partida, "barraDeVida")[0], "posicionBarraDeVida", 100); return 0; });
            // A column one pixel wide, 8 pixels into the first bar, 576 pixels tall from the bar's
            // origin. The capture is read from the back buffer after the next frame is drawn.
            Color[] barra = juego.Captura(new Rectangle((int)partida.origenBarra[0].X + 8, (int)partida.origenBarra[0].Y, 1, 576));
            // At least 540 of the 576 pixels must be strong red (R above 200, G below 80), which
            // allows a few rows of border or edge.
            Assert.InRange(barra.Count(c => c.R > 200 && c.G < 80), 540, 576);
        }

        [Fact]
        public void TrasLaSextaVictoriaVienenLosCreditosConMusica()
        {
            PantallaJuegoArcade partida = PartidaEligiendoPersonaje<PantallaSeleccionJuegoNORMAL>(normal);
            GestorPartidaArcade arcade = Juego.Campo<GestorPartidaArcade>(partida, "gestorArcade");
            // All stops at the first call that returns false. The check for rival 6 therefore also
            // confirms that each of the five advances took place.
            juego.EnJuego(() => Enumerable.Range(0, 5).All(i => arcade.AvanzaAlPersonajeSiguiente()));
            Assert.Equal(6, arcade.NumeroEnemigoActual());

            Pierde(partida, "panelEnemigo");
            PulsaAlTerminar(partida);
            juego.Activa<PantallaEstadisticasUnJugador>();
            juego.Pulsa(PlayerIndex.One, Buttons.A);
            // After the sixth win the statistics screen leads to the credits instead of another
            // game.
            PantallaCreditos creditos = juego.Activa<PantallaCreditos>();
            // Two frames let the credits screen start its music before the current cue is read.
            juego.Fotogramas(2);
            Assert.Equal("musicaCreditos", juego.EnJuego(() => Juego.Campo<Cue>(Game1.reproductorMusica, "cueActual").Name));
            juego.Pulsa(PlayerIndex.One, Buttons.B);
            juego.Activa<PantallaMenuPrincipal>();
        }

        [Fact]
        public void StartPausaLaPartidaBLaReanudaYAceptarVuelveAlMenu()
        {
            AlArcade(mixto);
            PantallaJuegoArcade partida = Partida();
            juego.Pulsa(PlayerIndex.One, Buttons.Start);
            juego.Activa<PantallaMenuPopUP>();
            // Start opens the pause pop-up and sets the manager's paused flag, which stays set
            // until the pop-up closes.
            Assert.True(juego.EnJuego(() => Game1.gestorPantallas.juegoPausado));
            juego.Pulsa(PlayerIndex.One, Buttons.B);
            // The flag is checked only once the pop-up has left the list, since it closes with a
            // transition.
            juego.Espera(() => !Game1.gestorPantallas.ListaPantallas.Exists(p => p is PantallaMenuPopUP), "the pop-up to close");
            Assert.False(juego.EnJuego(() => Game1.gestorPantallas.juegoPausado));

            juego.Pulsa(PlayerIndex.One, Buttons.Start);
            juego.Activa<PantallaMenuPopUP>();
            // A on the pause pop-up quits the game and returns to the main menu.
            juego.Pulsa(PlayerIndex.One, Buttons.A);
            juego.Activa<PantallaMenuPrincipal>();
        }

        [Fact]
        public void LaDemostracionJuegaLaIAContraLaIAYVuelveConA()
        {
            AAyudaYOpciones();
            // Entry 2 of Help and options opens the demonstration; the menu constants leave that
            // index out.
            juego.Elige(2);
            PantallaJuegoDemo demo = juego.Activa<PantallaJuegoDemo>();
            System.Collections.Generic.List<PanelDePiezas> paneles = Juego.Campo<System.Collections.Generic.List<PanelDePiezas>>(demo, "paneles");
            // Both panels of the demonstration are AI panels.
            Assert.All(paneles, p => Assert.IsType<PanelDePiezas_AI>(p));
            juego.Fotogramas(60);
            juego.Pulsa(PlayerIndex.One, Buttons.A);
            juego.Activa<PantallaMenuAyudaOpciones>();
        }

        [Fact]
        public void TreintaSegundosSinTocarElMenuPrincipalEmpiezaLaDemostracion()
        {
            juego.AlMenuPrincipal();
            // Left idle, the main menu starts the demonstration by itself; the wait is stretched
            // to 60 seconds to cover the idle time.
            juego.Activa<PantallaJuegoDemo>(60);
            juego.Pulsa(PlayerIndex.One, Buttons.B);
            juego.Activa<PantallaMenuPrincipal>();
        }
    }
}
