/*
 * Abstract base for one-player selection screens in arcade mode, with the same flow as the
 * two-player base but only the left side. The constructor ties the left selection data to the
 * first panel and scoreboard origins and sets its player to the menu profile. Each active update
 * advances every module, telling it whether it is the current phase. Back on any controller
 * returns to the main menu, and the press-Back hint is shown once.
 */
using System.Collections.Generic;
using Another_Puzzle_LIVE.MenusSeleccionPorFases;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases
{
    abstract class PantallaSeleccionSingleBASE : Pantalla2Paneles
    {
        /// <summary>
        /// The arcade manager is kept for derived screens; this class only stores it.
        /// </summary>
        protected GestorPartidaArcade gestorArcade;

        /*sólo los datos de selección son iguales en ambos jugadores */
        protected DatosSeleccion datosSeleccionIzquierda;

        protected List<ModuloSeleccionBase> listaModulosIzquierda = new List<ModuloSeleccionBase>();

        bool heDichoPressBack;

        public PantallaSeleccionSingleBASE(GestorPartidaArcade gestorArcade, GestorPantallas gestorPantallas) : base(gestorPantallas)
        {
            this.gestorArcade = gestorArcade;
            datosSeleccionIzquierda = new DatosSeleccion(origenPanel[0], origenMarcadores[0]);
            // The left selection belongs to the profile used in the menus.
            datosSeleccionIzquierda.jugador = Game1.profileManager.ProfileMenus;
        }
        public override void PantallaActiva()
        {
            base.PantallaActiva();

            // Only the module whose index equals FaseActual gets true; the rest still update with
            // false.
            for (int i = 0; i < listaModulosIzquierda.Count; i++)
                listaModulosIzquierda[i].Update(i == datosSeleccionIzquierda.FaseActual);

            //avisa de la salida de esta ventana
            EntradaHelper entrada = Game1.entrada;

            // Any of controllers One to Four can leave the screen.
            for (int i = 0; i < 4; i++)
            {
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

            foreach (ModuloSeleccionBase miModuloSeleccion in listaModulosIzquierda)
                miModuloSeleccion.Draw(TransicionNormalizada, estadoPantalla);
        }
    }
}
