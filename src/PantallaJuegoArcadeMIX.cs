/*
 * Plays an arcade stage in which the player's panel copies the current opponent's character data,
 * so both sides play with the same settings. A win chains statistics, a versus presentation and a
 * new stage, or ends with FinalDelJuego when gestorArcade has no next opponent. Retrying rebuilds
 * the stage behind a versus screen.
 */
using System;
using Another_Puzzle_LIVE.Pantallas.PantallasDeMenu;
using Microsoft.Xna.Framework.GamerServices;
namespace Another_Puzzle_LIVE
{
    public class PantallaJuegoArcadeMIX : PantallaJuegoArcade
    {

        public PantallaJuegoArcadeMIX(Gamer jugador, GestorPartidaArcade gestorArcade, GestorPantallas gestorPantallas)
            : base(jugador, gestorArcade, gestorPantallas)
        {
           
        }
        protected override void RelacionaDatosPersonajesSegunJuego()
        {
            base.RelacionaDatosPersonajesSegunJuego();
            datosEnemigo = gestorArcade.DatosPersonajeActual();
            // Both fields point at the opponent's data, so both panels get the same cursor,
            // attack, game type, colours and blocks per chain.
            datosTuPersonaje = datosEnemigo;
        }

        protected override void JugadorGameOver()
        {
            base.JugadorGameOver();
        }

        protected override void JugadorGanador()
        {
            base.JugadorGanador();
            // A true result builds a new stage, whose constructor reads the opponent again from
            // DatosPersonajeActual. Its scoreboard starts from the score the base just stored.
            if (gestorArcade.AvanzaAlPersonajeSiguiente())
            {
                PantallaJuegoArcadeMIX siguientePantalla = new PantallaJuegoArcadeMIX(gamer,gestorArcade, gestorPantallas);
                // Both versus pictures come from the same current character, since the player
                // mirrors the opponent.
                PantallaPresentacionVersus pantallaVersus = new PantallaPresentacionVersus(gestorPantallas, Game1.drawHelper.TexturaSegunPersonaje(gestorArcade.DatosPersonajeActual().personaje), Game1.drawHelper.TexturaSegunPersonaje(gestorArcade.DatosPersonajeActual().personaje), siguientePantalla);
                PantallaEstadisticasUnJugador estadisticas = new PantallaEstadisticasUnJugador(Game1.profileManager.GetProfile(gamer), PantallaEstadisticasUnJugador.TipoEstadistica.ultimoJuego, gestorPantallas, panelJugador.estadisticas,pantallaVersus);
                gestorPantallas.CambiaPantalla(estadisticas, this);
            }
            else
            {
                #region Te has pasado el juego
                    FinalDelJuego();
                #endregion
            }
        }

        protected override void ReintentarJuego(object sender, EventArgs e)
        {
            base.ReintentarJuego(sender, e);
            // The base already reset the arcade score to 0, so the rebuilt stage starts from zero.
            // The versus screen shows the profile's gamer picture against the current opponent.
            PantallaJuegoArcadeMIX siguientePantalla = new PantallaJuegoArcadeMIX(gamer, gestorArcade, gestorPantallas);
            PantallaPresentacionVersus pantallaVersus = new PantallaPresentacionVersus(gestorPantallas, Game1.profileManager.GetProfile(gamer).GamerPicture, Game1.drawHelper.TexturaSegunPersonaje(gestorArcade.DatosPersonajeActual().personaje), siguientePantalla);
            gestorPantallas.CambiaPantalla(pantallaVersus, this);
        }


    }
}
