/*
 * Draws one string centered on a given point with a black drop shadow behind it, in the shared
 * large font taken from Game1 when the object is built. Each Draw measures the text and halves
 * that size to get an origin at its center. It then draws the shadow, moved up and left by the
 * shadow size, and draws the colored text over it so the text covers the shadow. The overload with
 * an opacity puts that value in the alpha of both colors.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.Juego.textosGrandes
{
    public class TextoGrande
    {
        string texto;
        SpriteFont fuente;
        Color color;
        /// <summary>
        /// Screen pixels the shadow is moved up and to the left; with 2 and a center of (100, 50)
        /// the shadow is drawn at (98, 48), and escala does not change it.
        /// </summary>
        int tamañoSombra;

        public SpriteFont Fuente
        {
            get
            {
                return fuente;
            }
        }

        public TextoGrande(string texto, Color color, int tamañoSombra)
        {
            this.texto = texto;
            fuente = Game1.fuenteGrande;
            this.color = color;
            this.tamañoSombra = tamañoSombra;
        }
       
        public void Draw(SpriteBatch spriteBatch, Vector2 posicionCentro, Vector2 escala)
        {
            // An origin at half the measured size makes posicionCentro the text's center, and
            // escala grows or shrinks the text around it; a 200x60 measure gives origin (100, 30).
            Vector2 origen = Vector2.Divide(  fuente.MeasureString(texto), 2);
            
            //sombreado
            spriteBatch.DrawString(fuente, texto, new Vector2(posicionCentro.X - tamañoSombra, posicionCentro.Y - tamañoSombra), Color.Black, 0,
                origen, escala, SpriteEffects.None, 0);
            //texto
            spriteBatch.DrawString(fuente, texto, posicionCentro, color, 0,
                origen, escala, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Same as the other Draw, but opacidadNormalizada, from 0 to 1, becomes the alpha of both
        /// the shadow and the text colors.
        /// </summary>
        internal void Draw(SpriteBatch spriteBatch, Vector2 posicionCentro, Vector2 escala, float opacidadNormalizada)
        {
            Vector2 origen = Vector2.Divide(fuente.MeasureString(texto), 2);

            //sombreado
            spriteBatch.DrawString(fuente, texto,
                new Vector2(posicionCentro.X - tamañoSombra, posicionCentro.Y - tamañoSombra),
                new Color(Color.Black, opacidadNormalizada), 0,
                origen, escala, SpriteEffects.None, 0);
            //texto
            spriteBatch.DrawString(fuente, texto, posicionCentro,
                new Color(color,opacidadNormalizada), 0,
                origen, escala, SpriteEffects.None, 0);
        }
    }
}
