using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Pantallas;
using Microsoft.Xna.Framework;

namespace Another_Puzzle_LIVE
{
    public class TransicionMenu : TransicionBase
    {
        /// <summary>
        /// Se anula lo que está definido en Menu.
        /// </summary>
        /// <param name="miEntradaMenu">Entrada original del menú.</param>
        /// <returns>Entrada con aplicaciones de efectos de transición</returns>
        protected override Menu.EntradaMenu AplicaEfectosAEntrada(Menu.EntradaMenu miEntradaMenu, float transicionNormalizadaEntrada)
        {
            // At t=0.5 the entry is drawn at half size and shifted 100 px to the right when
            // entering, or 25 px to the left when leaving. At t=1 there is no offset.
            miEntradaMenu.Escala = transicionNormalizadaEntrada;
            miEntradaMenu.Posicion = new Vector2(miEntradaMenu.Posicion.X + ((estadoPantalla == Pantalla.EstadosPantalla.TransicionOFF) ? -50f * (1 - transicionNormalizadaEntrada) : 200f* (1 - transicionNormalizadaEntrada)), 
                miEntradaMenu.Posicion.Y);
            return base.AplicaEfectosAEntrada(miEntradaMenu, transicionNormalizadaEntrada);
        }
    }
}
