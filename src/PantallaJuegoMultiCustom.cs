/*
 * Two-player custom match that reuses the base constructor unchanged. Its one override, on game
 * over, replaces this screen with a two-player statistics screen. That screen is given a new
 * custom selection screen to move on to afterwards.
 */
#region Using statements.

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases;
using Another_Puzzle_LIVE.Utils;
using static Another_Puzzle_LIVE.GestorDatosDePersonajes;

#endregion

namespace Another_Puzzle_LIVE
{
    public class PantallaJuegoMultiCustom : PantallaJuegoMultiBASE
    {

        #region Constructores

        /// <summary>
        /// Constructor para modo match único.
        /// </summary>
        public PantallaJuegoMultiCustom(Gamer jugadorIzquierda,
            Gamer jugadorDerecha,
            GestorPantallas gestorPantallas,
            DatosDePersonaje datosJugadorPrincipal,
            DatosDePersonaje datosJugadorSecundario,
            float velocidadPrincipal,
            float velocidadSecundario)
            : base(jugadorIzquierda, jugadorDerecha, gestorPantallas,
                datosJugadorPrincipal, datosJugadorSecundario, velocidadPrincipal, velocidadSecundario)
        {

        }

        #endregion

        #region Métodos protegidos virtuales

        /// <summary>
        /// Cuando un jugador pierde.
        /// </summary>
        protected override void JugadorGameOver()
        {
            // The base handling runs first, before this screen is replaced.
            base.JugadorGameOver();
            // Each profile is fetched twice, once for itself and once for its picture. Its picture
            // falls back to the game logo when the profile has no gamer profile. Statistics are
            // paired with players by index.
            gestorPantallas.CambiaPantalla(new PantallaEstadisticasDosJugadores(
                Game1.profileManager.GetProfile(jugador[0]),
                Game1.profileManager.GetProfile(jugador[0]).GamerPicture,
                Game1.profileManager.GetProfile(jugador[1]),
                Game1.profileManager.GetProfile(jugador[1]).GamerPicture,
                gestorPantallas, estadisticas[0], estadisticas[1], new PantallaSeleccionMultiCustom(gestorPantallas)), this);
        }

        #endregion

    }
}
