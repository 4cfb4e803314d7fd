using Another_Puzzle_LIVE.MenusSeleccionPorFases;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;

namespace Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases
{
    class PantallaSeleccionMultiCustom : PantallaSeleccionMultiBASE
    {
        public PantallaSeleccionMultiCustom(GestorPantallas gestorPantallas)
            : base(gestorPantallas)
        {
            // Ordenamos de la manera en la que se dibujan los módulos de menú de la izquierda
            listaModulosIzquierda.Add(new ModuloPulsaAParaEmpezar(datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloSeleccionarCursor(datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloSeleccionarJuego(datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloSeleccionarAtaque(datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloSeleccionarVelocidad(datosSeleccionIzquierda));
            listaModulosIzquierda.Add(new ModuloPreparado(datosSeleccionIzquierda));

            // Ordenamos de la manera en la que se dibujan los módulos de menú de la derecha
            listaModulosDerecha.Add(new ModuloPulsaAParaEmpezar(datosSeleccionDerecha));
            listaModulosDerecha.Add(new ModuloSeleccionarCursor(datosSeleccionDerecha));
            listaModulosDerecha.Add(new ModuloSeleccionarJuego(datosSeleccionDerecha));
            listaModulosDerecha.Add(new ModuloSeleccionarAtaque(datosSeleccionDerecha));
            listaModulosDerecha.Add(new ModuloSeleccionarVelocidad(datosSeleccionDerecha));
            listaModulosDerecha.Add(new ModuloPreparado(datosSeleccionDerecha));
        }

        #region Actualización y otros métodos
        /// <summary>
        /// Both sides advance only in the same frame in which both have finished. One player
        /// finishing first waits here.
        /// </summary>
        public override void PantallaActiva()
        {
            base.PantallaActiva();

            // Si los dos jugadores han terminado la fase, transicionamos la pantalla, seteamos este flag a false,
            // y continuamos al siguiente paso en la fase de ambos jugadores.
            if (datosSeleccionIzquierda.hemosTerminado && datosSeleccionDerecha.hemosTerminado)
            {
                datosSeleccionIzquierda.FaseSiguiente();
                datosSeleccionDerecha.FaseSiguiente();

                // Debido a la gestión indepediente de números de colores y bloques de ataques en los dos menús izquierda y derecha,
                // le ponemos las cosas fáciles a la clase de datos Another_Puzzle_LIVE.Juego.PiezaPuzzle y su calse 
                // hija Another_Puzzle_LIVE.Juego.PiezaPuzzleAtaque a la hora de crear estos objetos
                datosSeleccionIzquierda.datosPersonaje.numeroColores = GestorDatosDePersonajes.NumColoresPorDefecto(datosSeleccionIzquierda.datosPersonaje.tipoJuego);
                datosSeleccionIzquierda.datosPersonaje.bloquesPorCadena = GestorDatosDePersonajes.NumBloquesAtaque(datosSeleccionIzquierda.datosPersonaje.tipoAtaque);
                datosSeleccionDerecha.datosPersonaje.numeroColores = GestorDatosDePersonajes.NumColoresPorDefecto(datosSeleccionDerecha.datosPersonaje.tipoJuego);
                datosSeleccionDerecha.datosPersonaje.bloquesPorCadena = GestorDatosDePersonajes.NumBloquesAtaque(datosSeleccionDerecha.datosPersonaje.tipoAtaque);

                PantallaJuegoMultiCustom pantallaJuego = new PantallaJuegoMultiCustom(
                    datosSeleccionIzquierda.jugador.gamer,
                    datosSeleccionDerecha.jugador.gamer,
                    gestorPantallas,
                    datosSeleccionIzquierda.datosPersonaje,
                    datosSeleccionDerecha.datosPersonaje,
                    datosSeleccionIzquierda.multiplicadorVelocidad,
                    datosSeleccionDerecha.multiplicadorVelocidad
                    );

              // The game screen is built now but only shown after the versus presentation that is
              // passed it.
              gestorPantallas.CambiaPantalla(new PantallaPresentacionVersus(gestorPantallas, datosSeleccionIzquierda.jugador.GamerPicture, datosSeleccionDerecha.jugador.GamerPicture, pantallaJuego), this);

            }
        }
        #endregion
    }
}
