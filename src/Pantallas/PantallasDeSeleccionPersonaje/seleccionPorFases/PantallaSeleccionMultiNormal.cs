/*
 * Two-player selection screen in which each side walks on its own through the same four modules:
 * press A to start, pick a character, pick a speed, confirm ready. Once both sides have finished,
 * it builds the versus game from their choices and moves on through the versus presentation
 * screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje;
using Another_Puzzle_LIVE.MenusSeleccionPorFases;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases;

namespace Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases
{
    class PantallaSeleccionMultiNormal : PantallaSeleccionMultiBASE
    {
        public PantallaSeleccionMultiNormal(GestorPantallas gestorPantallas)
            : base(gestorPantallas)
        {
            // Modules go in the order the player meets them; left and right get separate instances
            // bound to their own selection data, so one side's progress does not move the other.
            listaModulosIzquierda.Add(new ModuloPulsaAParaEmpezar(datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloSeleccionarPersonaje(datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloSeleccionarVelocidad(datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloPreparado(datosSeleccionIzquierda));

            listaModulosDerecha.Add(new ModuloPulsaAParaEmpezar(datosSeleccionDerecha));
            listaModulosDerecha.Add(new ModuloSeleccionarPersonaje(datosSeleccionDerecha));
            listaModulosDerecha.Add(new ModuloSeleccionarVelocidad(datosSeleccionDerecha));
            listaModulosDerecha.Add(new ModuloPreparado(datosSeleccionDerecha));
        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();

            // Checked after the base update, so a side that finishes during this frame counts at
            // once. Both sides advance one more phase, then the game screen is built from each
            // side's gamer, character data and speed multiplier and wrapped in the versus
            // presentation.
            if (datosSeleccionIzquierda.hemosTerminado && datosSeleccionDerecha.hemosTerminado)
            {
                datosSeleccionIzquierda.FaseSiguiente();
                datosSeleccionDerecha.FaseSiguiente();

                PantallaJuegoMultiNormal pantallaJuegoMultiNormal = new PantallaJuegoMultiNormal(datosSeleccionIzquierda.jugador.gamer, datosSeleccionDerecha.jugador.gamer, gestorPantallas, datosSeleccionIzquierda.datosPersonaje, datosSeleccionDerecha.datosPersonaje, datosSeleccionIzquierda.multiplicadorVelocidad, datosSeleccionDerecha.multiplicadorVelocidad);
                gestorPantallas.CambiaPantalla(new PantallaPresentacionVersus(gestorPantallas, datosSeleccionIzquierda.jugador.GamerPicture, datosSeleccionDerecha.jugador.GamerPicture, pantallaJuegoMultiNormal), this);
            }
        }
    }
}
