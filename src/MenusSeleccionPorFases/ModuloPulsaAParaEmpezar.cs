#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework; 
using Microsoft.Xna.Framework.Audio; 
using Microsoft.Xna.Framework.Content; 
using Microsoft.Xna.Framework.GamerServices; 
using Microsoft.Xna.Framework.Graphics; 
using Microsoft.Xna.Framework.Input; 
using Another_Puzzle_LIVE.Utils;
#endregion

namespace Another_Puzzle_LIVE.MenusSeleccionPorFases
{
    /// <summary>
    /// Phase that waits for a pad to press A and binds that profile to the selection data.
    /// </summary>
    public class ModuloPulsaAParaEmpezar : ModuloSeleccionBase
    {
        /// <summary>
        /// Static so that several instances share which pads are already taken; the constructor
        /// clears it, so creating any instance frees every pad.
        /// </summary>
        static List<int> listaPlayersIniciados = new List<int>();

        private int playerIndex = -1; //el jugador que pulsa para empezar y gobierna el menu.
        private DatosSeleccion datosSeleccion;
        private bool iniciado = false;
        private bool guiaMostrada = false;

        public ModuloPulsaAParaEmpezar(DatosSeleccion datosSeleccion)
            : base(datosSeleccion)
        {
            listaPlayersIniciados.Clear();
            this.datosSeleccion = datosSeleccion;

            List<string> lineas = new List<string>();
            lineas.Add(Strings.pulsaAParaUnirte1);
            lineas.Add(Strings.pulsaAParaUnirte2);

            foreach (String l in lineas)
                parrafo.AñadeEntrada(Game1.fuenteCartelicos, l, Color.Bisque);
        }

        public override void UpdateActivo()
        {
            base.UpdateActivo();

            if (Guide.IsVisible)
                return;

            // On the first active update after a successful join (for example after returning here
            // with FaseAnterior), the pad is released so it can join again with a new press.
            if (iniciado)
            {
                listaPlayersIniciados.Remove((int)datosSeleccion.jugador.gamer.PlayerIndex);
                iniciado = false;
                playerIndex = -1;
                return;
            }

            // Once a pad is chosen it is kept across frames while sign-in is pending, so a later
            // press by another pad is not picked up.
            if (playerIndex == -1)
                playerIndex = Game1.profileManager.JugadorPulsaParaIniciar(Buttons.A);
            if (playerIndex != -1)
            {
                // A pad already held by another instance is refused and the search starts over on
                // the next frame.
                if (listaPlayersIniciados.Contains(playerIndex))
                {
                    playerIndex = -1;
                    return;
                }

                Menu.ReproduceSonido(Menu.Sonidos.A);

                Profile jugador = Game1.profileManager.GetProfile((PlayerIndex)playerIndex);
                // No signed-in profile: the sign-in guide is shown and playerIndex stays set, so
                // the same pad is tried again once Guide closes; if it closed with no profile for
                // that pad, the pad is released and must press A again.
                if (jugador == null)
                {
                    if (guiaMostrada)
                        playerIndex = -1;
                    else
                        Game1.profileManager.MuestraIniciarSesion();
                    guiaMostrada = !guiaMostrada;
                    return;
                }
                else
                {
                    guiaMostrada = false;
                    if (!jugador.inicializado)
                        jugador.Inicializa();

                    datosSeleccion.jugador = Game1.profileManager.GetProfile((PlayerIndex)playerIndex);
                    listaPlayersIniciados.Add(playerIndex);
                    iniciado = true;

                    datosSeleccion.FaseSiguiente();
                }
            }
        }
    }
}
