using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Another_Puzzle_LIVE.Pantallas.pantallasAyuda
{
    /// <summary>
    /// Clase que pinta una pantalla de ayuda y responde a ciertos botones
    /// </summary>
    internal class PantallaAyuda : PantallaRetornable
    {
        private int numeroPantalla;
        private Texture2D textura;


        /// <summary>
        /// Crea una pantalla de ayuda
        /// </summary>
        /// <param name="numeroPantalla">indica que información se va a mostrar</param>
        /// <param name="pantallaRetorno">pantalla a la que cambiar si se pulsa el botón B y el puntero que apunta a el</param>
        public PantallaAyuda(int numeroPantalla, Pantalla pantallaRetorno)
            : base(false, false, Game1.gestorPantallas, pantallaRetorno)
        {
            this.numeroPantalla = numeroPantalla;
            // numeroPantalla must be a valid index into Game1.texturasAyuda.
            textura = Game1.texturasAyuda[numeroPantalla];
        }

        /// <inheritdoc />
        public override void PantallaActiva()
        {
            base.PantallaActiva();

            EntradaHelper eHelper = Game1.entrada;
            var profileManager = Game1.profileManager;
            var playerIndex = profileManager.PlayerIndexMenu;
            if (eHelper.A(playerIndex))
            {
                // A advances to the next page, with this page as the return target; on the last
                // page it goes back to the menu instead.
                if (numeroPantalla < Game1.texturasAyuda.Length - 1)
                    gestorPantallas.CambiaPantalla(new PantallaAyuda(numeroPantalla + 1, this), this);
                else
                    VolverMenuPrincipal();
            }
            else if (eHelper.B(playerIndex))
            {
                RetornaALaPantallaAnterior();
            }
            else if (eHelper.PulsadoUnaVez(Buttons.Back, playerIndex))
            {
                VolverMenuPrincipal();
            }
        }

        private void VolverMenuPrincipal()
        {
            // A fresh main menu is built as the return target, so earlier help pages are not
            // returned to.
            gestorPantallas.CambiaPantalla(
                new PantallaMenuAyudaOpciones(gestorPantallas, new PantallaMenuPrincipal(gestorPantallas)),
                this);
        }

        /// <inheritdoc />
        public override void Draw()
        {
            base.Draw();
            SpriteBatch spriteBatch = Game1.spriteBatch;
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            // While the transition runs, the width shrinks from 2560 to 1280, stretching the page
            // horizontally until it settles.
            spriteBatch.Draw(textura,
                new Rectangle
                (
                    0,
                    0,
                    1280 + (int)((1 - MathHelper.SmoothStep(0, 1, TransicionNormalizada)) * 1280),
                    720),
                new Color(Color.White, TransicionNormalizada));
            spriteBatch.End();
        }
    }
}
