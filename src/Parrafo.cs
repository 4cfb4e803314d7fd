using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Another_Puzzle_LIVE
{
        /// <summary>
        /// Clase Parrafo que no es más que un menú que no seleccionable
        /// </summary>
        public class Parrafo: Menu
        {
            /// <summary>
            /// Constructor de la clase Parrafo
            /// </summary>
            /// <param name="fuente">Fuente del Texto</param>
            /// <param name="coordenadaOrigen">Coordenada origen del Texto</param>
            /// <param name="justificacion">Justificación del Texto</param>
            /// <param name="transicion">Transición del Texto</param>
            public Parrafo(SpriteFont fuente, Vector2 coordenadaOrigen, JustificacionTexto justificacion, TransicionBase transicion)
                : base(fuente, coordenadaOrigen, justificacion, transicion)
            {
                // -1 matches no index in Draw, so no entry is ever highlighted; calling
                // BajaSeleccion or SubeSeleccion would undo this.
                SeleccionMenu = -1;
            }
            
            public void BorraLasEntradas()
            {
                listadoMenu.Clear();
            }
            /// <summary>
            /// Equals the entry count times LineSpacing, e.g. 5 lines at spacing 24 gives 120; an
            /// empty paragraph gives 0.
            /// </summary>
            public int AlturaDelParrafo()
            {
                int altura = 0;
                foreach (EntradaMenu entrada in listadoMenu)
                {
                    altura+=fuente.LineSpacing;
                }
                return altura;
            }

            /// <summary>
            /// Blank lines are empty entries that still take one line-spacing of height each.
            /// </summary>
            public void AñadeRenglonBlanco(int numRenglones)
            {
                for (int i = 0; i < numRenglones; i++)
                {
                    AñadeEntrada(fuente, "", Color.White);
                }
            }
            
        }
}
