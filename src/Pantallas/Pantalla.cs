/*
 * Base class for screens, each tied to one GestorPantallas, with a three-state life. TransicionON
 * counts a frame counter up to totalFotogramasTransicion, Activo runs the screen, and
 * TransicionOFF counts down to 0 and then removes the screen from its manager. Update dispatches
 * on estadoPantalla to hooks that subclasses can override, and TransicionNormalizada exposes the
 * counter as 0-to-1 progress.
 */
using Microsoft.Xna.Framework;

namespace Another_Puzzle_LIVE.Pantallas
{
    public class Pantalla
    {
        public enum EstadosPantalla { TransicionON, TransicionOFF, Activo };

        internal GestorPantallas gestorPantallas;

        internal bool esPopUp, esPausable;

        public EstadosPantalla estadoPantalla;


        internal int totalFotogramasTransicion;
        internal int fotogramaTransicion;
        /// <summary>
        /// Reads 0 while entering and 1 once active: frame 30 of 60 gives 0.5.
        /// </summary>
        public float TransicionNormalizada { 
            get {
                return ((float)fotogramaTransicion / totalFotogramasTransicion);
            }
        }

        public Pantalla(bool esPopUp, bool esPausable, GestorPantallas gestorPantallas)
        {
            this.esPopUp = esPopUp;
            this.esPausable = esPausable;
            this.gestorPantallas = gestorPantallas;            
            estadoPantalla = EstadosPantalla.TransicionON;
            totalFotogramasTransicion = 60;
            fotogramaTransicion = 0;
        }

        public virtual void Update()
        {
            switch (estadoPantalla) {
                
                case EstadosPantalla.Activo:
                    PantallaActiva();
                    break;

                case EstadosPantalla.TransicionON:
                    TransicionON();
                    break;

                case EstadosPantalla.TransicionOFF:
                    TransicionOFF();
                    break;
            
            }
        }

        public virtual void PantallaActiva() {
            // Pins the counter to the total, so the progress reads 1 while active and a later
            // fade-out starts from full.
            fotogramaTransicion = totalFotogramasTransicion;
            
        }
       
        /// <summary>
        /// Removes the screen at once, with no fade-out.
        /// </summary>
        public virtual void PantallaInactiva() {
            gestorPantallas.EliminaPantalla(this);
        }

        public virtual void TransicionON() {

            // With 60 frames, the counter hits 60 on the sixtieth call and the state switches to
            // Activo on the sixty-first.
            if (fotogramaTransicion < totalFotogramasTransicion)
                fotogramaTransicion++;
            else
                estadoPantalla = EstadosPantalla.Activo;

        }

        public virtual void TransicionOFF() {

            // Removal happens on the call after the counter reaches 0.
            if (fotogramaTransicion > 0)
                fotogramaTransicion--;
            else
                gestorPantallas.EliminaPantalla(this);
        
        }

        public virtual void Draw() { }

        public virtual void Dispose() { }
    }
}
