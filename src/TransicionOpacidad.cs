/*
 * A menu transition that keeps each entry's RGB, sets its alpha to transicionNormalizada times 255
 * (0.5 gives 127), and then applies the base transition's effects to that entry.
 */
using Microsoft.Xna.Framework;

namespace Another_Puzzle_LIVE
{
    class TransicionOpacidad : TransicionBase
    {
        protected override Menu.EntradaMenu AplicaEfectosAEntrada(Menu.EntradaMenu miEntradaMenu, float transicionNormalizadaEntrada)
        {
            miEntradaMenu.Color = new Microsoft.Xna.Framework.Color(
                miEntradaMenu.Color.R,
                miEntradaMenu.Color.G,
                miEntradaMenu.Color.B,
                (byte)(transicionNormalizada * 255)
            );
            
            return base.AplicaEfectosAEntrada(miEntradaMenu, transicionNormalizadaEntrada);
        }
    }
}
