/*
 * Draws the large lose text with a scale fixed in the constructor, where the horizontal scale
 * shrinks by 10% steps until the measured text fits 288 pixels; the vertical scale stays 0.8.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.Juego.textosGrandes
{
    public class textoLose
    {
        TextoGrande lose;
        Vector2 escala;

        DrawHelper drawHelper = Game1.drawHelper;

        public textoLose()
        {
            lose = new TextoGrande(Strings.pierde, Color.White, 2);
            escala = new Vector2(0.6f, 0.8f);

            // For example, text measuring 600 wide at scale 0.6 is 360, so it shrinks to 0.54
            // (324), then 0.486 (291.6), then 0.437 (262.4), where the loop stops.
            while (lose.Fuente.MeasureString(Strings.pierde).X * escala.X > 288)
                escala.X *= 0.9f;
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 posicion, float opacidadNormalizada)
        {
            lose.Draw(spriteBatch, posicion, escala, opacidadNormalizada);
        }
    }
}
