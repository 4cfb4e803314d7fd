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
            : base(6, //numero bloques del panel de largo
                    12, //numero bloques panel de ancho               
                    Cursor.tiposDeCursor.DosBloques, //tipo cursor
                    Game1.tiposDeAtaque.PiezasGrises, //tipo ataque quitar lineas
                    Game1.tiposDeJuego.TresEnLinea, //tipo juego
                    null, //Dimensiones iniciales de panel
                    4,//Ataque minimos top en listado para empezar a recibir 
                    0,//lineas para bonificar
                    4,//Piezas minimas para obtquitar lineas

                    marcador, //marcador a mostrar
                    new Estadisticas() //estadisticas de partida (si se quiere usar, en ese caso habria que pasarlas como parámetro, por ejemplo creando un gestor de estadisticas global)
                    )
        {
            
        }
    }
}
