/*
 * Abstract base for two-player selection screens: each side has its own selection data, tied to
 * its panel and scoreboard origins, and its own list of selection modules that derived screens
 * fill. Each active update advances every module, telling it whether its index is its side's
 * current phase. Back on any of four controllers returns to the main menu, and the press-Back hint
 * is shown only once per screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.MenusSeleccionPorFases;

namespace Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases
{
    abstract class PantallaSeleccionMultiBASE : Pantalla2Paneles
    {
        /*sólo los datos de selección son iguales en ambos jugadores */
        protected DatosSeleccion datosSeleccionIzquierda;
        protected DatosSeleccion datosSeleccionDerecha;

        /// <summary>
        /// A module's position in the list is its phase number, compared with FaseActual on each
        /// update.
        /// </summary>
        protected List<ModuloSeleccionBase> listaModulosIzquierda = new List<ModuloSeleccionBase>();
        protected List<ModuloSeleccionBase> listaModulosDerecha = new List<ModuloSeleccionBase>();

        /// <summary>
        /// Keeps the hint from being shown again on later updates of this screen.
        /// </summary>
        bool heDichoPressBack;

        public PantallaSeleccionMultiBASE(GestorPantallas gestorPantallas) : base(gestorPantallas)
        {
            datosSeleccionIzquierda = new DatosSeleccion(origenPanel[0], origenMarcadores[0]);
            datosSeleccionDerecha = new DatosSeleccion(origenPanel[1], origenMarcadores[1]);
        }
        public override void PantallaActiva()
        {
            base.PantallaActiva();

            for (int i = 0; i < listaModulosIzquierda.Count; i++)
                listaModulosIzquierda[i].Update(i == datosSeleccionIzquierda.FaseActual);

            for (int i = 0; i < listaModulosDerecha.Count; i++)
                listaModulosDerecha[i].Update(i == datosSeleccionDerecha.FaseActual);

            //avisa de la salida de esta ventana
            EntradaHelper entrada = Game1.entrada;

            for (int i = 0; i < 4; i++)
            {
                // Checks controllers One to Four, so any of them can leave, not only the two
                // selecting.
                if (entrada.PulsadoUnaVez(Microsoft.Xna.Framework.Input.Buttons.Back, (PlayerIndex)i))
                {
                    gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(gestorPantallas),
                        this);
                }
            }

            if (!heDichoPressBack)
            {
                Game1.MensajeEnPantalla(Strings.backParaSalir, Color.White);
                heDichoPressBack = true;
            }
        }
        public override void Draw()
        {
            base.Draw();

            // Both sides' modules are all drawn whatever the phase, each with the screen's
            // transition progress and state.
            foreach (ModuloSeleccionBase miModuloSeleccion in listaModulosIzquierda)
                miModuloSeleccion.Draw(TransicionNormalizada, estadoPantalla);

            foreach (ModuloSeleccionBase miModuloSeleccion in listaModulosDerecha)
                miModuloSeleccion.Draw(TransicionNormalizada, estadoPantalla);

        }
    }
}
