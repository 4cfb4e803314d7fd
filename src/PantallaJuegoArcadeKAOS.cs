/*
 * Arcade game screen that chains the next bout itself after each win, reusing the same gamer,
 * arcade manager, screen manager and player character data. A win asks the arcade manager to
 * advance; if it can, a statistics screen, a versus presentation and a new instance of this class
 * are built and shown in turn, otherwise the game ends. A retry rebuilds the presentation and game
 * screens without statistics.
 */
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    public class PantallaJuegoArcadeKAOS : PantallaJuegoArcade
    {
        public PantallaJuegoArcadeKAOS(Gamer jugador, GestorPartidaArcade gestorArcade, GestorPantallas gestorPantallas, GestorDatosDePersonajes.DatosDePersonaje datosTuPersonaje)
            : base(jugador, gestorArcade, gestorPantallas, datosTuPersonaje)
        {
        }

        protected override void RelacionaDatosPersonajesSegunJuego()
        {
            // Only the enemy data is set.
            datosEnemigo = gestorArcade.DatosPersonajeActual();
        }

        /// <summary>
        /// Si has perdido, has perdido.
        /// </summary>
        protected override void JugadorGameOver()
        {
            base.JugadorGameOver();
        }

        protected override void JugadorGanador()
        {
            base.JugadorGanador();

            // The advance must come before DatosPersonajeActual is read below, so the presentation
            // shows the new opponent's texture.
            if (gestorArcade.AvanzaAlPersonajeSiguiente())
            {
                PantallaJuegoArcadeKAOS pantallaJuego = new PantallaJuegoArcadeKAOS(gamer, gestorArcade, gestorPantallas, datosTuPersonaje);
                PantallaPresentacionVersus pantallaPresentacion = new PantallaPresentacionVersus
                    (gestorPantallas,
                    Game1.drawHelper.TexturaSegunPersonaje(datosTuPersonaje.personaje),
                    Game1.drawHelper.TexturaSegunPersonaje((gestorArcade.DatosPersonajeActual().personaje)),
                    pantallaJuego);
                // Screens are built in reverse of display order: each one receives the screen that
                // follows it, so statistics lead to the presentation, which leads to the new game.
                PantallaEstadisticasUnJugador pantallaEstadisticas = new PantallaEstadisticasUnJugador(Game1.profileManager.GetProfile(gamer),
                    PantallaEstadisticasUnJugador.TipoEstadistica.ultimoJuego,
                    gestorPantallas,
                    panelJugador.estadisticas,
                    pantallaPresentacion);
                gestorPantallas.CambiaPantalla(pantallaEstadisticas, this);
            }
            else
            {
                FinalDelJuego();
            }
        }

        protected override void ReintentarJuego(object sender, System.EventArgs e)
        {
            base.ReintentarJuego(sender, e);
            PantallaJuegoArcadeKAOS pantallaJuego = new PantallaJuegoArcadeKAOS(gamer, gestorArcade, gestorPantallas, datosTuPersonaje);
            // Unlike the win path, the left image is the player's gamer picture rather than their
            // character texture.
            PantallaPresentacionVersus pantallaPresentacion = new PantallaPresentacionVersus(gestorPantallas,
                Game1.profileManager.GetProfile(gamer).GamerPicture,
                Game1.drawHelper.TexturaSegunPersonaje((gestorArcade.DatosPersonajeActual().personaje)),
                pantallaJuego);
            gestorPantallas.CambiaPantalla(pantallaPresentacion, this);

        }
    }
}
