using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Another_Puzzle_LIVE;

namespace Another_Puzzle_LIVE.Juego
{
    public class PanelDePiezas_script : PanelDePiezas
    {
        /// <summary>
        /// Panel of 6 by 12 blocks with a two-block cursor; line clears send grey pieces. Every
        /// rule is fixed here, so a panel of this type differs from another only by the scoreboard
        /// passed in.
        /// </summary>
        public PanelDePiezas_script(Marcadores marcador)
            : base(6, //numero de columnas del panel
                    12, //numero de filas del panel
                    Cursor.tiposDeCursor.DosBloques, //tipo cursor
                    Game1.tiposDeAtaque.PiezasGrises, //tipo ataque quitar lineas
                    Game1.tiposDeJuego.TresEnLinea, //tipo juego
                    null, //jugador (ninguno)
                    4, //total de colores
                    0, //semilla de las piezas
                    4, //multiplicador de ataque

                    marcador, //marcador a mostrar
                    new Estadisticas() //estadisticas de partida (si se quiere usar, en ese caso habria que pasarlas como parámetro, por ejemplo creando un gestor de estadisticas global)
                    )
        {
            
        }
    }
}
