using System;
using System.Collections.Generic;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    public class GestorPantallas
    {
        internal bool juegoPausado = false;

        /// <summary>
        /// Pantallas que se están viendo actualmente.
        /// </summary>
        List<Pantalla> listaPantallas;

        public List<Pantalla> ListaPantallas { get { return listaPantallas; } }

        /// <summary>
        /// No vaya crear un new List en cada frame 
        /// </summary>
        List<Pantalla> listaPantallasCopy;

        public Game1 game1;


        public GestorPantallas(Game1 game1)
            : base()
        {
            this.game1 = game1;
            this.listaPantallas = new List<Pantalla>();
            this.listaPantallasCopy = new List<Pantalla>();
        }

        /// <summary>
        /// The first Update runs straight away to set the screen's priority.
        /// </summary>
        public void AñadePantalla(Pantalla pantalla)
        {
            this.listaPantallas.Add(pantalla);
            pantalla.Update();  // Para la prioridad
        }

        /// <summary>
        /// Dispose comes before removal from the list; the GC.Collect forces a full collection on
        /// every close.
        /// </summary>
        public void EliminaPantalla(Pantalla pantalla)
        {
            pantalla.Dispose();
            this.listaPantallas.Remove(pantalla);
            pantalla = null;
            GC.Collect();
        }

        public void AñadeEnExclusiva(Pantalla pantalla)
        {
            // All current screens start leaving and the new one is added without its first Update,
            // unlike AñadePantalla.
            foreach (Pantalla p in this.listaPantallas)
            {
                p.estadoPantalla = Pantalla.EstadosPantalla.TransicionOFF;
            }

            this.listaPantallas.Add(pantalla);
        }

        public void CambiaPantalla(Pantalla nuevaPantalla, Pantalla viejaPantalla)
        {

            // Returns right after Add, so the list is never iterated once it has changed. A
            // missing old screen throws.
            foreach (Pantalla p in this.listaPantallas)
            {
                if (p == viejaPantalla)
                {
                    viejaPantalla.estadoPantalla = Pantalla.EstadosPantalla.TransicionOFF;
                    this.listaPantallas.Add(nuevaPantalla);
                    nuevaPantalla.Update();
                    return;
                }
            }

            System.Diagnostics.Trace.WriteLine("ERROR: Pantalla no encontrada " + viejaPantalla.ToString());
            throw (new Exception("Pantalla no encontrada"));
        }

        public bool HayUnPopUp()
        {
            foreach (Pantalla p in this.listaPantallas)
            {
                if (p.esPopUp == true)
                    return true;
            }
            return false;
        }

        public void Update()
        {
            #region Buscamos todas las pantallas

            this.listaPantallasCopy.Clear();

            // Hay que hacer una copia de los punteros para actualizar. Si no, 
            // cuando alguien te diga si se ha terminado la pantalla y se le cierre, no podrás seguir iterando.
            foreach (Pantalla pantalla in this.listaPantallas)
            {
                this.listaPantallasCopy.Add(pantalla);
            }

            // While paused only screens marked non-pausable keep updating, so pause menus stay
            // alive.
            foreach (Pantalla pantalla in this.listaPantallasCopy)
            {
                if (!this.juegoPausado)
                {
                    pantalla.Update();
                }
                else
                {
                    if (pantalla.esPausable == false)
                        pantalla.Update();
                }
            }

            #endregion

        }

        public void Draw()
        {
            #region Buscamos todas las pantallas

            this.listaPantallasCopy.Clear();

            // Hay que hacer una copia de los punteros para actualizar. Si no, 
            // cuando alguien te diga si se ha terminado la pantalla y se le cierre, no podrás seguir iterando.
            foreach (Pantalla pantalla in this.listaPantallas)
            {
                this.listaPantallasCopy.Add(pantalla);
            }

            // Two passes: normal screens in list order, then every pop-up on top whatever its
            // place in the list.
            foreach (Pantalla pantalla in this.listaPantallasCopy)
            {
                if (pantalla.esPopUp == false)
                {
                    pantalla.Draw();
                }
            }

            // Pintamos los pop-ups al final, por encima del resto
            foreach (Pantalla pantalla in this.listaPantallasCopy)
            {
                if (pantalla.esPopUp == true)
                {
                    pantalla.Draw();
                }
            }

            #endregion

        }

        /// <summary>
        /// Pop-ups do not count; only pop-ups left open still returns false.
        /// </summary>
        public bool HayPantallas()
        {
            foreach (Pantalla p in this.listaPantallas)
            {
                if (p.esPopUp == false)
                    return true;
            }

            return false;
        }

    }
}
