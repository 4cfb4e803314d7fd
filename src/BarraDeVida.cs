/*
 * Draws a vertical energy bar whose shown level eases toward the free-space percentage of a
 * PanelDePiezas. Update must run each frame to move the shown level toward that target, and Draw
 * crops the bar texture from the top by the missing share.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE
{
    class BarraDeVida
    {
        int porcentageDeVida;
        /// <summary>
        /// The shown level in percent starts full at 100 and lags behind the real value; Draw uses
        /// only this value.
        /// </summary>
        int posicionBarraDeVida = 100;
        Vector2 coordenadaGrafica;
        int ancho = 16;
        int alto = 576;

        DrawHelper drawHelper = Game1.drawHelper;

        public BarraDeVida()
        {
        }

        public void Update(PanelDePiezas panel)
        {
           porcentageDeVida = panel.porcentageLibreDePanel;

           // The level moves one step per call, so a drop from 100 to 70 takes 30 updates to show.
           if (porcentageDeVida > posicionBarraDeVida)
           {
               posicionBarraDeVida++;
               return;
           }

           if (porcentageDeVida < posicionBarraDeVida)
           {
               posicionBarraDeVida--;
               return;
           }
        }

        public void Draw(Vector2 coordenadaGrafica)
        {
            this.coordenadaGrafica = coordenadaGrafica;

            SpriteBatch spriteBatch = Game1.spriteBatch;

            // The missing percent mapped to pixels of the 576-high bar, e.g. 75% left gives 144;
            // that many rows are cut from the top.
            int verticalMask = (int)((100f - posicionBarraDeVida) / 100f * alto);

            Rectangle srcBarraEnergia = new Rectangle(0, verticalMask, ancho, alto - verticalMask);

            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
            
            // Moving Y down by the number of cut rows keeps the bar's bottom fixed while its top
            // shrinks.
            spriteBatch.Draw(Game1.barraEnergia, new Vector2(coordenadaGrafica.X, coordenadaGrafica.Y + verticalMask), srcBarraEnergia, Color.White);
            
            spriteBatch.End();
        }
    }
}
