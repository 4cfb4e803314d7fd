/*
 * Draws the two-line game over banner as two large white texts, the second 70 units below the
 * first, both scaled by 0.6 by 0.8 and faded by the same normalized opacity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Another_Puzzle_LIVE.Juego.textosGrandes
{
    public class TextoGameOver
    {
        TextoGrande game;
        TextoGrande over;

		DrawHelper drawHelper = Game1.drawHelper;

        public TextoGameOver()
        {
            game = new TextoGrande(Strings.juego, Color.White, 2);
            over = new TextoGrande(Strings.terminado, Color.White, 2);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 posicion, float opacidadNormalizada)
        {
            // The same scale goes to both lines, squeezing width more than height.
            Vector2 escala = new Vector2(0.6f, 0.8f);
            game.Draw(spriteBatch, posicion, escala, opacidadNormalizada);
            over.Draw(spriteBatch, new Vector2(posicion.X, posicion.Y + 70f), escala, opacidadNormalizada);
        }
    }
}
