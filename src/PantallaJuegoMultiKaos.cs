/*
 * Runs a two-player match on top of the shared multiplayer base. On game over, it replaces itself
 * with the two-player statistics screen. That screen is given each player's profile and gamer
 * picture, both statistics entries and a new PantallaSeleccionMultiKaos.
 */
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases;
using Microsoft.Xna.Framework.GamerServices;

namespace Another_Puzzle_LIVE
{
	public class PantallaJuegoMultiKaos : PantallaJuegoMultiBASE
	{
		public PantallaJuegoMultiKaos(Gamer jugadorIzquierda, Gamer jugadorDerecha, GestorPantallas gestorPantallas,
			GestorDatosDePersonajes.DatosDePersonaje datosJugadorIzquierda, GestorDatosDePersonajes.DatosDePersonaje datosJugadorDerecha,
			float multiplicadorVelocidadIzquierda, float multiplicadorVelocidadDerecha)
			: base(jugadorIzquierda, jugadorDerecha, gestorPantallas, datosJugadorIzquierda,
			datosJugadorDerecha, multiplicadorVelocidadIzquierda, multiplicadorVelocidadDerecha)
		{
		}

		protected override void JugadorGameOver()
		{
			base.JugadorGameOver();

			// The base handler runs first. Then jugador[0] and jugador[1] are each looked up in
			// the profile manager twice, once for the profile and once for its picture. Index 0 is
			// paired with estadisticas[0] and index 1 with estadisticas[1].
			gestorPantallas.CambiaPantalla(new PantallaEstadisticasDosJugadores(Game1.profileManager.GetProfile(jugador[0]), Game1.profileManager.GetProfile(jugador[0]).GamerPicture,
				Game1.profileManager.GetProfile(jugador[1]), Game1.profileManager.GetProfile(jugador[1]).GamerPicture,
				gestorPantallas, base.estadisticas[0], base.estadisticas[1], new PantallaSeleccionMultiKaos(gestorPantallas)), this);
		}
	}
}
