/*
 * Wraps a TextoGrande with Strings.gana in white and a 2-pixel shadow, shrinks its scale once at
 * construction to fit 288 pixels wide, and draws it centered at a given opacity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.Juego.textosGrandes
{
    public class textoWIN
    {
        TextoGrande win;
        Vector2 escala;
        DrawHelper drawHelper = Game1.drawHelper;

        public textoWIN()
        {
            win = new TextoGrande(Strings.gana, Color.White, 2);
            escala = new Vector2(.6f, .8f);         
            // Each pass multiplies both axes by 0.9, so the proportions stay the same, until the
            // scaled width is at most 288.
            while (win.Fuente.MeasureString(Strings.gana).X * escala.X > 288)
            { 
                escala *= 0.9f;
            }
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 posicion, float opacidadNormalizada)
        {
            win.Draw(spriteBatch, posicion, escala, opacidadNormalizada);
        }
    }
}
