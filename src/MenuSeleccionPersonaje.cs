/*
 * Builds an icon menu for character selection, with one icon per entry of the character data
 * array. Each icon uses the texture for the character at the same index.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE
{
    public class MenuSeleccionPersonaje : MenuIconos
    {
        private float escalaGeneral;
        private GestorDatosDePersonajes.DatosDePersonaje[] datosPersonajes;
        public Vector2 coordenadaOrigenPanel;
        DrawHelper drawHelper = Game1.drawHelper;
		public int TotalEntradas { get { return this.datosPersonajes.Length; } }
        public MenuSeleccionPersonaje(GestorDatosDePersonajes.DatosDePersonaje[] datosPersonajes, float escalaGeneral)
            : base(escalaGeneral)
        {
            this.datosPersonajes = datosPersonajes;
            this.escalaGeneral = escalaGeneral;
            for (int cont = 0; cont < datosPersonajes.Length; cont++)
            {
                // The loop index is cast to Game1.Personajes, so the array order must follow that
                // enum's order. Each icon is added white at 200 by 200.
                this.AñadirIcono(drawHelper.TexturaSegunPersonaje((Game1.Personajes)cont), Color.White, 200, 200);
            }
        }
        public override void Update()
        {
            base.Update();
        }
    }
}
