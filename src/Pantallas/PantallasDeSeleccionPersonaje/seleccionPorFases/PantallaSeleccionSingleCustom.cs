/*
 * Single-player custom selection screen, where the left player goes through the cursor, game-type,
 * attack-type and ready modules in that order. Once the selection is done, the character's colour
 * count and blocks per chain are derived from the chosen game and attack types. An arcade game
 * screen is then built from those data, and the screen switches to a versus presentation that
 * leads into that game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.MenusSeleccionPorFases;

namespace Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases
{
    class PantallaSeleccionSingleCustom : PantallaSeleccionSingleBASE
    {
        public PantallaSeleccionSingleCustom(GestorPantallas gestorPantallas, GestorPartidaArcade gestorArcade)
            : base(gestorArcade, gestorPantallas)
        {
            listaModulosIzquierda.Add(new ModuloSeleccionarCursor(this.datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloSeleccionarJuego(this.datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloSeleccionarAtaque(this.datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloPreparado(this.datosSeleccionIzquierda));

        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();

            if (datosSeleccionIzquierda.hemosTerminado)
            {
                // Nos movemos a la página siguiente.
                this.datosSeleccionIzquierda.FaseSiguiente();

               // Dependiendo del tipo de juego, habrá un numero diferente de colores
               datosSeleccionIzquierda.datosPersonaje.numeroColores = GestorDatosDePersonajes.NumColoresPorDefecto(datosSeleccionIzquierda.datosPersonaje.tipoJuego);
               // Both values are set before the game screen is built, because that screen receives
               // this same datosPersonaje.
               datosSeleccionIzquierda.datosPersonaje.bloquesPorCadena = GestorDatosDePersonajes.NumBloquesAtaque(datosSeleccionIzquierda.datosPersonaje.tipoAtaque);

                // Cambiamos de pantalla
                PantallaJuegoArcadeNORMAL pantallaJuego = new PantallaJuegoArcadeNORMAL(this.datosSeleccionIzquierda.jugador.gamer, gestorArcade, gestorPantallas, this.datosSeleccionIzquierda.datosPersonaje);
                // The versus screen gets the player's gamer picture, the texture of the arcade's
                // current character, and the game screen to follow. CambiaPantalla throws if this
                // screen is not in the manager's list.
                gestorPantallas.CambiaPantalla(new PantallaPresentacionVersus(this.gestorPantallas, this.datosSeleccionIzquierda.jugador.GamerPicture, 
                    Game1.drawHelper.TexturaSegunPersonaje(this.gestorArcade.DatosPersonajeActual().personaje), pantallaJuego), this);
            }

        }
    
    }
}
