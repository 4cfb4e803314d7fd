/*
 * Base for one panel in a phased selection screen: while its phase is active the panel fades in,
 * and otherwise it fades out. Input handling in UpdateActivo only runs once the panel is fully
 * visible and no pop-up is showing. Subclasses fill the shared Parrafo with their prompt, and Draw
 * shows it with the module's visibility multiplied by the screen's visibility.
 */
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE.MenusSeleccionPorFases
{
    public abstract class ModuloSeleccionBase
    {
        protected Vector2 coordenadaOrigen;
        protected Parrafo parrafo;

        /// <summary>
        /// The panel moves 1/30 per Update, so a full fade in or out takes 30 updates.
        /// </summary>
        private float velocidadFade = 1f / 30f;
        protected float visibilidadNormalizada;
        
        public ModuloSeleccionBase(DatosSeleccion datosSeleccion)
        {
            coordenadaOrigen = datosSeleccion.coordenadaOrigenPanel;
            parrafo = new Parrafo(Game1.fuenteCartelicos,
                new Vector2(coordenadaOrigen.X + 144, coordenadaOrigen.Y + 48),
                Menu.JustificacionTexto.Centro,
                new TransicionOpacidad());
        }


        public virtual void Update(bool faseActiva)
        {
            if (faseActiva)
            {
                visibilidadNormalizada = MathHelper.Clamp(visibilidadNormalizada + velocidadFade, 0f, 1f);
                
                // The exact comparison with 1f holds because Clamp returns the bound itself once
                // it is reached.
                if (visibilidadNormalizada == 1f && !Game1.gestorPantallas.HayUnPopUp())
                {
                    UpdateActivo();
                }
            }
            else
            {
                visibilidadNormalizada = MathHelper.Clamp(visibilidadNormalizada - velocidadFade, 0f, 1f);
            }
        }

        public virtual void UpdateActivo()
        {
        }


        public virtual void Draw(float visibilidadPantalla, Pantalla.EstadosPantalla estadoPantalla)
        {
            // The two visibilities multiply, so 0.5 times 0.8 draws the paragraph at 0.4.
            parrafo.Draw(visibilidadNormalizada*visibilidadPantalla, estadoPantalla);
        }
    }

}
