using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Holds any number of framed panels and draws them in the order they were added, so later
    /// frames paint over earlier ones.
    /// </summary>
    public class MarcoTiles
    {
        private List<Marco> listaDeMarcos;

        public MarcoTiles()
        {
            listaDeMarcos = new List<Marco>();
        }

        public void AñadeMarco(Rectangle dimensiones, Color color)
        {
            listaDeMarcos.Add(new Marco(dimensiones, color));
        }

        /// <summary>
        /// The index is the position given by insertion order through AñadeMarco; an index with no
        /// frame yet throws from the list.
        /// </summary>
        public void ModificaMarco(int indice, Rectangle dimensiones, Color color)
        {
            listaDeMarcos[indice].ModificaMarco(dimensiones, color);
        }

        public void Draw(SpriteBatch spriteBatch, float opacidadNormalizada)
        {
            foreach (Marco marco in listaDeMarcos)
            {
                marco.Draw(spriteBatch, opacidadNormalizada);
            }
        }

        /// <summary>
        /// Clase que recibe dimensiones y un color y dibuja un marquito alrededor, y el fondo del área delimitada por las coordenadas
        /// </summary>
        class Marco
        {
            Rectangle coordenadas;
            Color color;

            public Marco(Rectangle coordenadas, Color color)
            {
                this.coordenadas = coordenadas;
                this.color = color;
            }

            public void ModificaMarco(Rectangle coordenadas, Color color)
            {
                this.coordenadas = coordenadas;
                this.color = color;
            }

            public void Draw(SpriteBatch spriteBatch, float opacidadNormalizada)
            {
                // The frame texture is read as a 5x5 grid of 48-pixel tiles: corners at the grid
                // corners, stretchable edges between them, and the fill tile at the centre (2,2).
                Texture2D textura = Game1.marcoTiles;

                // The fill keeps its own alpha scaled by the opacity, e.g. alpha 200 at opacity
                // 0.5 gives 100, while the border uses plain white at that opacity.
                Color colorFondoTransparente = new Color(color, (byte)(color.A * opacidadNormalizada));
                Color opacidadNormalizadaColorBlanco = new Color(Color.White, opacidadNormalizada);

                // The rectangle is the inner area; the border is drawn 48 pixels outside it on
                // every side, so the frame covers Width+96 by Height+96.
                int x = coordenadas.X;
                int y = coordenadas.Y;
                int ancho = coordenadas.Width;
                int alto = coordenadas.Height;

                //esquina superior izquierda
                spriteBatch.Draw(textura, new Rectangle(x - 48, y - 48, 48, 48), Cuadro(0, 0), opacidadNormalizadaColorBlanco);
                //lado de arriba
                spriteBatch.Draw(textura, new Rectangle(x, y - 48, ancho, 48), Cuadro(1, 0, 3, 1), opacidadNormalizadaColorBlanco);
                //esquina superior derecha
                spriteBatch.Draw(textura, new Rectangle(x + ancho, y - 48, 48, 48), Cuadro(4, 0), opacidadNormalizadaColorBlanco);
                //lado izquierdo
                spriteBatch.Draw(textura, new Rectangle(x - 48, y, 48, alto), Cuadro(0, 1, 1, 3), opacidadNormalizadaColorBlanco);

                //relleno
                spriteBatch.Draw(textura, coordenadas, Cuadro(2, 2), colorFondoTransparente);

                //lado derecho
                spriteBatch.Draw(textura, new Rectangle(x + ancho, y, 48, alto), Cuadro(4, 1, 1, 3), opacidadNormalizadaColorBlanco);
                //esquina inferior izquierda
                spriteBatch.Draw(textura, new Rectangle(x - 48, y + alto, 48, 48), Cuadro(0, 4), opacidadNormalizadaColorBlanco);
                //lado de abajo
                spriteBatch.Draw(textura, new Rectangle(x, y + alto, ancho, 48), Cuadro(1, 4, 3, 1), opacidadNormalizadaColorBlanco);
                //esquina inferior derecha
                spriteBatch.Draw(textura, new Rectangle(x + ancho, y + alto, 48, 48), Cuadro(4, 4), opacidadNormalizadaColorBlanco);
            }

            /// <summary>
            /// Calcula un Rectangle a partir de los parámetros dados, los cuales traduce multiplicando por 48
            /// </summary>
            /// <param name="x">Columna de la textura en tiles de 48x48</param>
            /// <param name="y">Fila de la textura en tiles de 48x48</param>
            /// <returns>Un Rectangle que desplaza a la esquina superior izquierda de la textura las cantidades dadas por x,y</returns>
            Rectangle Cuadro(int x, int y)
            {
                return new Rectangle(x * 48, y * 48, 48, 48);
            }

            /// <summary>
            /// Calcula un Rectangle a partir de los parámetros dados, los cuales traduce multiplicando por 48
            /// </summary>
            /// <param name="x">Columna de la textura en tiles de 48x48</param>
            /// <param name="y">Fila de la textura en tiles de 48x48</param>
            /// <param name="ancho">Ancho del cuadro en tiles de 48x48</param>
            /// <param name="alto">Alto del cuadro en tiles de 48x48</param>
            /// <returns>Un Rectangle que desplaza a la esquina superior izquierda de la textura las cantidades dadas por x,y</returns>
            Rectangle Cuadro(int x, int y, int ancho, int alto)
            {
                // For example Cuadro(1, 0, 3, 1) is the source rectangle (48, 0, 144, 48), the
                // three middle tiles of the top row, stretched to the panel width.
                return new Rectangle(x * 48, y * 48, ancho * 48, alto * 48);
            }
        }
    }
}
