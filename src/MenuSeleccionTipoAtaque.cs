/*
 * Builds an icon menu of six attack types, turning each type into a piece and that piece's texture
 * through the shared draw helper, and leaves per-frame behaviour to the base menu.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE
{
	public class MenuSeleccionTipoAtaque : MenuIconos
	{
		private float escalaGeneral;
        /// <summary>
        /// Read once when the menu is created, so Game1.drawHelper must already be set or the
        /// constructor's loop fails.
        /// </summary>
        private DrawHelper drawHelper = Game1.drawHelper;

        /// <summary>
        /// The order of this list is the order in which the constructor adds the icons.
        /// </summary>
        public List<Game1.tiposDeAtaque> listaTiposAtaque;
        public Vector2 coordenadaOrigenPanel;

        public MenuSeleccionTipoAtaque(float escalaGeneral):base(escalaGeneral)
		{
			this.escalaGeneral = escalaGeneral;

            listaTiposAtaque = new List<Game1.tiposDeAtaque>();
            
            listaTiposAtaque.Add(Game1.tiposDeAtaque.PiezasGrises);
            listaTiposAtaque.Add(Game1.tiposDeAtaque.Rocas);
            listaTiposAtaque.Add(Game1.tiposDeAtaque.RocasCongeladas);
            listaTiposAtaque.Add(Game1.tiposDeAtaque.PiezasEncapsuladas);
            listaTiposAtaque.Add(Game1.tiposDeAtaque.PiezasTemporizadas);
            listaTiposAtaque.Add(Game1.tiposDeAtaque.RelojBomba);

            // Each attack type becomes one white-tinted 96 by 96 icon, added in list order.
            foreach (var ataque in listaTiposAtaque) {
				var piezaSegunAtaque = drawHelper.PiezaSegunAtaque (ataque);
                AñadirIcono(drawHelper.TexturaSegunPieza(piezaSegunAtaque), Color.White, 96, 96);

            }
		}
        /// <summary>
        /// Adds nothing to the base menu's update.
        /// </summary>
        public override void Update()
        {
			base.Update ();
        }
	}
}
