/*
 * Runs the classic arcade game, where the player fights one opponent after another. Each next
 * screen is built before it is shown and passed into the screen that comes before it. After a win,
 * the code asks gestorArcade to advance. If it can, it shows the last game's statistics, then a
 * versus intro, then a new game screen that reuses the same gamer, arcade manager and character
 * data. Otherwise it calls FinalDelJuego. A retry skips the statistics and goes straight to a
 * versus intro that leads into a fresh game screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Este es el arcade tradicional en el que hay que completar el juego empezando
    /// </summary>
    public class PantallaJuegoArcadeNORMAL : PantallaJuegoArcade
    {

        /// <summary>
        /// defineel jugador human
        /// </summary>
        /// <param name="jugador">juegador que juega (multiplayer)</param>
        /// <param name="gestorArcade">gestor de arcade (aqui)</param>
        /// <param name="gestorPantallas">gestor de pantallas</param>
        /// <param name="datosTuPersonaje">personaje del que juega</param>
        public PantallaJuegoArcadeNORMAL(Gamer jugador, GestorPartidaArcade gestorArcade, GestorPantallas gestorPantallas, GestorDatosDePersonajes.DatosDePersonaje datosTuPersonaje)
            : base(jugador, gestorArcade, gestorPantallas, datosTuPersonaje)
        {
        }

        /// <inheritdoc />
        protected override void RelacionaDatosPersonajesSegunJuego()
        {
            // The base setup runs first, so whatever it assigns is in place before datosEnemigo is
            // overwritten here with the player's own character data.
            base.RelacionaDatosPersonajesSegunJuego();
            datosEnemigo = datosTuPersonaje;
        }

        /// <inheritdoc />
        protected override void JugadorGameOver()
        {
            base.JugadorGameOver();
        }

        /// <inheritdoc />
        protected override void JugadorGanador()
        {
            base.JugadorGanador();
            // A true result starts the next match through the screen chain below; a false result
            // ends the run through FinalDelJuego.
            if (gestorArcade.AvanzaAlPersonajeSiguiente())
            {
                // The screens are built in reverse order of display: the game screen first, then
                // the versus intro that hands off to it. So the order on screen is statistics,
                // then versus, then the new game.
                PantallaJuegoArcadeNORMAL pantallaJuego = new PantallaJuegoArcadeNORMAL(gamer, gestorArcade, gestorPantallas, datosTuPersonaje);
                PantallaPresentacionVersus pantallaPresentacionVersus = new PantallaPresentacionVersus(gestorPantallas,
                    Game1.drawHelper.TexturaSegunPersonaje(datosTuPersonaje.personaje), Game1.drawHelper.TexturaSegunPersonaje(datosTuPersonaje.personaje),
                    pantallaJuego);   
                // The statistics are of the game just won, taken from this panel's stats and the
                // gamer's profile, and they hand off to the versus intro when done.
                PantallaEstadisticasUnJugador pantallaEstadisticas =
                        new PantallaEstadisticasUnJugador(
                            Game1.profileManager.GetProfile(gamer),
                            PantallaEstadisticasUnJugador.TipoEstadistica.ultimoJuego,
                            gestorPantallas, panelJugador.estadisticas, pantallaPresentacionVersus);
                // Only the statistics screen is switched to; the versus intro and the game are
                // reached through the next-screen references passed into each constructor.
                gestorPantallas.CambiaPantalla(pantallaEstadisticas, this);
            }
            else
            {
                FinalDelJuego();
            }
        }

        /// <inheritdoc />
        protected override void ReintentarJuego(object sender, System.EventArgs e)
        {
            base.ReintentarJuego(sender, e);
            // The same gestorArcade object is passed on and is not advanced here, so the retry
            // replays the current opponent.
            PantallaJuegoArcadeNORMAL pantallaJuego = new PantallaJuegoArcadeNORMAL(gamer, gestorArcade, gestorPantallas, datosTuPersonaje);
            // The left icon is the gamer's profile picture and the right icon is the texture of
            // the arcade's current character.
            PantallaPresentacionVersus pantallaPresentacionVersus = new PantallaPresentacionVersus(gestorPantallas,
                Game1.profileManager.GetProfile(gamer).GamerPicture, Game1.drawHelper.TexturaSegunPersonaje(gestorArcade.DatosPersonajeActual().personaje),
                pantallaJuego);  
                gestorPantallas.CambiaPantalla(pantallaPresentacionVersus, this);
        }

    }
}
