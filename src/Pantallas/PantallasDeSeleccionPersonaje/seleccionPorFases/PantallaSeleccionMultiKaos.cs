/*
 * Runs the local two-player character selection for the Kaos mode. Each side gets the same chain
 * of four phase modules, all sharing that side's selection data: press A to join, pick a
 * character, pick a speed, confirm ready. Once both sides report finished, the chosen gamers,
 * characters and speed multipliers go into a new match screen, shown after a versus presentation.
 */
using Another_Puzzle_LIVE.MenusSeleccionPorFases;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases
{
    class PantallaSeleccionMultiKaos : PantallaSeleccionMultiBASE
    {
        public PantallaSeleccionMultiKaos(GestorPantallas gestorPantallas)
            : base(gestorPantallas)
        {
            // Module order is the order of phases each side walks through.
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
            // Both sides must be done; a player who finishes first waits here for the other.
            if (datosSeleccionIzquierda.hemosTerminado && datosSeleccionDerecha.hemosTerminado)
            {
                // Both selections are moved on one phase before the screen is replaced.
                datosSeleccionIzquierda.FaseSiguiente();
                datosSeleccionDerecha.FaseSiguiente();

                PantallaJuegoMultiKaos juegoMultiKaos = new PantallaJuegoMultiKaos(datosSeleccionIzquierda.jugador.gamer, datosSeleccionDerecha.jugador.gamer, gestorPantallas, 
                    datosSeleccionIzquierda.datosPersonaje, datosSeleccionDerecha.datosPersonaje, 
                    datosSeleccionIzquierda.multiplicadorVelocidad, datosSeleccionDerecha.multiplicadorVelocidad);
                PantallaPresentacionVersus presentacionVersus = new PantallaPresentacionVersus(gestorPantallas, datosSeleccionIzquierda.jugador.GamerPicture, datosSeleccionDerecha.jugador.GamerPicture, juegoMultiKaos);

                gestorPantallas.CambiaPantalla(presentacionVersus, this);
            }
        }
    }
}
