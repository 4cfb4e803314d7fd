/*
 * Two-player versus game screen whose only addition to its base is what happens when the game
 * ends; the constructor passes everything straight through.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases;

namespace Another_Puzzle_LIVE
{
    public class PantallaJuegoMultiNormal : PantallaJuegoMultiBASE
    {
        public PantallaJuegoMultiNormal(Gamer jugadorIzquierda, Gamer jugadorDerecha, GestorPantallas gestorPantallas, GestorDatosDePersonajes.DatosDePersonaje datosJugadorIzquierda, GestorDatosDePersonajes.DatosDePersonaje datosJugadorDerecha, float multiplicadorVelocidadIzquierda, float multiplicadorVelocidadDerecha)
            : base(jugadorIzquierda, jugadorDerecha, gestorPantallas, datosJugadorIzquierda, datosJugadorDerecha, multiplicadorVelocidadIzquierda, multiplicadorVelocidadDerecha)
        {
 
        }

        /// <summary>
        /// Runs the base game-over handling first, then replaces this screen with the two-player
        /// statistics screen, built from each player's profile, gamer picture and statistics in
        /// left-then-right order, and given a new PantallaSeleccionMultiNormal as well.
        /// </summary>
        protected override void JugadorGameOver()
        {
            base.JugadorGameOver();
            gestorPantallas.CambiaPantalla(new PantallaEstadisticasDosJugadores(Game1.profileManager.GetProfile(jugador[0]), Game1.profileManager.GetProfile(jugador[0]).GamerPicture,
                                                                                Game1.profileManager.GetProfile(jugador[1]), Game1.profileManager.GetProfile(jugador[1]).GamerPicture,
                                                                                gestorPantallas, estadisticas[0], estadisticas[1], new PantallaSeleccionMultiNormal(gestorPantallas)), this);
        }
    }
}
