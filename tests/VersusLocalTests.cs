/*
 * Plays local two-pad versus through the real menus. AlVersusLocal walks from the main menu
 * through Multiplayer and Local to the chosen mode's selection screen. SiguienteFase presses a
 * pad's button until its half of the selection changes phase. JuegaHastaElFinal drives both halves
 * into a match, makes the left panel lose, and checks the statistics screen and the return to a
 * single selection screen. Each test can pass JuegaHastaElFinal a callback, run once per round of
 * its phase loop before either side is pressed, to steer a phase such as the character or the game
 * type.
 */
using System.Linq;
using Another_Puzzle_LIVE.MenusSeleccionPorFases;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Another_Puzzle_LIVE.Tests
{
    public partial class JuegoTests
    {
        // Entries of the local multiplayer menu.
        const int versusNormal = 0, versusKaos = 1, versusPersonalizado = 2;

        PantallaSeleccionMultiBASE AlVersusLocal(int modo)
        {
            // Entry 1 of the main menu and then entry 0 of the multiplayer menu lead to the local
            // menu; modo is one of the versus constants.
            juego.AlMenuPrincipal();
            juego.Elige(1);
            juego.Activa<PantallaMenuMultiPlayer>();
            juego.Elige(0);
            juego.Activa<PantallaMenuMultiPlayerLocal>();
            juego.Elige(modo);
            return juego.Activa<PantallaSeleccionMultiBASE>();
        }

        /// <summary>Presses A (or B) on the pad until its half of the selection moves to the next (or last) phase.</summary>
        void SiguienteFase(DatosSeleccion datos, PlayerIndex mando, Buttons boton = Buttons.A)
        {
            // The phase is read once before pressing. Up to five presses, 20 frames apart, stop as
            // soon as the phase changes or the side reports hemosTerminado, which counts as moving
            // on from the last phase.
            int fase = juego.EnJuego(() => datos.FaseActual);
            for (int intento = 0; intento < 5 && juego.EnJuego(() => datos.FaseActual) == fase && !datos.hemosTerminado; intento++)
            {
                juego.SinMensajes();
                juego.Pulsa(mando, boton);
                juego.Fotogramas(20);
            }
            Assert.True(juego.EnJuego(() => datos.FaseActual != fase || datos.hemosTerminado), "phase " + fase + " did not move on");
        }

        /// <summary>Both pads go through their phases to the game; the left one loses it.</summary>
        PantallaJuegoMultiBASE JuegaHastaElFinal(PantallaSeleccionMultiBASE seleccion, System.Action<DatosSeleccion> faseDelJuego = null)
        {
            // The two halves are private fields of the selection screen. Each gets its first press
            // here, and that press must bind the right half to pad two.
            DatosSeleccion izquierda = Juego.Campo<DatosSeleccion>(seleccion, "datosSeleccionIzquierda");
            DatosSeleccion derecha = Juego.Campo<DatosSeleccion>(seleccion, "datosSeleccionDerecha");
            SiguienteFase(izquierda, PlayerIndex.One);
            SiguienteFase(derecha, PlayerIndex.Two);
            Assert.Equal(PlayerIndex.Two, juego.EnJuego(() => derecha.jugador.gamer.PlayerIndex));
            // The callback runs first in every round, so it sees a phase before the press that
            // would leave it; a side that has already finished is not pressed again.
            while (!juego.EnJuego(() => izquierda.hemosTerminado && derecha.hemosTerminado))
            {
                if (faseDelJuego != null) faseDelJuego(izquierda);
                if (!juego.EnJuego(() => izquierda.hemosTerminado)) SiguienteFase(izquierda, PlayerIndex.One);
                if (!juego.EnJuego(() => derecha.hemosTerminado)) SiguienteFase(derecha, PlayerIndex.Two);
            }
            juego.Espera(() => Game1.gestorPantallas.ListaPantallas.Exists(p => p is PantallaPresentacionVersus), "the versus intro");
            // Both panels must be Local players, and the match must be under way before the left
            // side is pushed to lose.
            PantallaJuegoMultiBASE partida = juego.Activa<PantallaJuegoMultiBASE>(60);
            PanelDePiezas[] paneles = Juego.Campo<PanelDePiezas[]>(partida, "panel");
            Assert.Equal(PanelDePiezas.TipoJugador.Local, paneles[0].tipoJugador);
            Assert.Equal(PanelDePiezas.TipoJugador.Local, paneles[1].tipoJugador);
            juego.Espera(() => paneles[0].estadoDelPanel == PanelDePiezas.EstadosDelPanel.JuegoEnCurso, "the game under way");

            // The right profile's juegosEmpezados is read before the match ends, so the value can
            // be checked later to have risen.
            int partidasDerecha = juego.EnJuego(() => Game1.profileManager.GetProfile(PlayerIndex.Two).Estadisticas.juegosEmpezados);
            // The left panel's cercaniaALaMuerte is set to 361, after which the right panel must
            // reach Ganador.
            juego.EnJuego(() => paneles[0].cercaniaALaMuerte = 361);
            juego.Espera(() => paneles[1].estadoDelPanel == PanelDePiezas.EstadosDelPanel.Ganador, "the right side to win");
            // After 130 frames, an A from pad one moves from the result to the two-player
            // statistics.
            juego.Fotogramas(130);
            juego.Pulsa(PlayerIndex.One, Buttons.A);
            juego.Activa<PantallaEstadisticasDosJugadores>();
            Assert.True(juego.EnJuego(() => Game1.profileManager.GetProfile(PlayerIndex.Two).Estadisticas.juegosEmpezados) > partidasDerecha);
            // Both leave the statistics in the same frame: the next selection comes once.
            juego.PulsaALaVez(Buttons.A, PlayerIndex.One, PlayerIndex.Two);
            // The screens are compared by class, so Normal, Kaos and Personalizado must each come
            // back to their own selection screen.
            Assert.Equal(seleccion.GetType(), juego.Activa<PantallaSeleccionMultiBASE>().GetType());
            Assert.Equal(1, juego.EnJuego(() => Game1.gestorPantallas.ListaPantallas.Count(p => p is PantallaSeleccionMultiBASE)));
            return partida;
        }

        [Fact]
        public void VersusLocalNormalEntreDosMandosVuelveALaSeleccion()
        {
            PantallaSeleccionMultiBASE seleccion = AlVersusLocal(versusNormal);
            // The right half is kept here for the callback and for the check after the match.
            DatosSeleccion derecha = Juego.Campo<DatosSeleccion>(seleccion, "datosSeleccionDerecha");
            bool vuelto = false;
            PantallaJuegoMultiBASE partida = JuegaHastaElFinal(seleccion, izquierda =>
            {
                // This runs only once: B sends the right side back to phase 0, which is checked
                // after 30 frames, then A joins it again, so leaving and rejoining are exercised
                // before the game.
                if (!vuelto)
                {
                    // Back to the join phase, which waits for a new press.
                    SiguienteFase(derecha, PlayerIndex.Two, Buttons.B);
                    juego.Fotogramas(30);
                    Assert.Equal(0, juego.EnJuego(() => derecha.FaseActual));
                    SiguienteFase(derecha, PlayerIndex.Two);
                    vuelto = true;
                }
                // The right side's character phase: down to another character than the left's.
                for (int i = 0; i < 12 && juego.EnJuego(() => derecha.FaseActual == 1 && derecha.datosPersonaje.personaje == izquierda.datosPersonaje.personaje); i++)
                {
                    // Up to 12 presses, 12 frames apart, are made while the right side sits in
                    // phase 1 on the same character as the left.
                    juego.SinMensajes();
                    juego.Pulsa(PlayerIndex.Two, Buttons.DPadDown);
                    juego.Fotogramas(12);
                }
            });
            // The match's datosJugador holds each side's character, index 0 for the left and 1 for
            // the right; the right must keep the character it picked, and that character must
            // differ from the left's.
            GestorDatosDePersonajes.DatosDePersonaje[] datos = Juego.Campo<GestorDatosDePersonajes.DatosDePersonaje[]>(partida, "datosJugador");
            Assert.Equal(derecha.datosPersonaje.personaje, datos[1].personaje);
            Assert.NotEqual(datos[0].personaje, datos[1].personaje);
        }

        [Fact]
        public void VersusLocalKaosEntreDosMandosVuelveALaSeleccion()
        {
            // Kaos needs no steering: the default choices carry both sides through to the match.
            JuegaHastaElFinal(AlVersusLocal(versusKaos));
        }

        [Fact]
        public void VersusLocalPersonalizadoConCincoEnLinea()
        {
            // elegido makes the steering run only once, and the final assertion uses it to prove
            // the left side reached phase 2 at all.
            bool elegido = false;
            JuegaHastaElFinal(AlVersusLocal(versusPersonalizado), izquierda =>
            {
                // The game-type phase: down to FIVE ON A LINE.
                if (elegido || juego.EnJuego(() => izquierda.FaseActual) != 2) return;
                // The icons take no input while they fade in or slide, so each step is checked.
                for (int i = 0; i < 12 && juego.EnJuego(() => izquierda.datosPersonaje.tipoJuego) != Game1.tiposDeJuego.CincoEnLinea; i++)
                {
                    juego.SinMensajes();
                    juego.Pulsa(PlayerIndex.One, Buttons.DPadDown);
                    juego.Fotogramas(12);
                }
                Assert.Equal(Game1.tiposDeJuego.CincoEnLinea, juego.EnJuego(() => izquierda.datosPersonaje.tipoJuego));
                elegido = true;
            });
            Assert.True(elegido);
        }
    }
}
