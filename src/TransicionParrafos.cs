/*
 * Paragraph transition that fades each entry with the screen's overall progress and slides it from
 * a 100-pixel horizontal offset. Each entry's slide is set by its own staggered progress, coming
 * from the left while active and moving right otherwise.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    /* clase derivada de el método de transición general, para ser usada en parrafos */
    class TransicionParrafos : TransicionBase
    {
        /// <summary>
        /// Alpha uses the whole screen's progress stored by AplicaTransicion, not the per-entry
        /// value, so all lines fade together while the slide is staggered per line.
        /// </summary>
        override protected Another_Puzzle_LIVE.Menu.EntradaMenu AplicaEfectosAEntrada(Another_Puzzle_LIVE.Menu.EntradaMenu miEntradaMenu, float transicionNormalizadaEntrada)
        {
            //color → alfa + posición → desplazamiento destra/izquierda
            miEntradaMenu.Color = new Color(miEntradaMenu.Color, transicionNormalizada);
            // While active, an entry at progress 0.5 sits 50 pixels left of its place, and at
            // progress 1 it sits in place; otherwise the offset is to the right.
            miEntradaMenu.Posicion = new Vector2(miEntradaMenu.Posicion.X + 
                (estadoPantalla == Pantalla.EstadosPantalla.Activo ? 
                    -100 * (1f - transicionNormalizadaEntrada) : 100 * (1f - transicionNormalizadaEntrada)), 
                miEntradaMenu.Posicion.Y);
            
            return base.AplicaEfectosAEntrada(miEntradaMenu, transicionNormalizadaEntrada);
        }
    }
}
