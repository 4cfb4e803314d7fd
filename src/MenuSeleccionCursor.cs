/*
 * Builds an icon menu of five cursor types in a fixed order and adds one white icon per type
 * through the base MenuIconos, using the texture that DrawHelper gives for that cursor. Update
 * only defers to the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace Another_Puzzle_LIVE
{
    public class MenuSeleccionCursor : MenuIconos
    {
        float escalaGeneral;
        public List< Cursor.tiposDeCursor> listaCursores;
        public Vector2 coordenadaOrigenPanel;
        DrawHelper drawHelper = Game1.drawHelper;

        public MenuSeleccionCursor(float escalaGeneral) : base(escalaGeneral)
        {
            this.escalaGeneral = escalaGeneral;

            // Icons are added in this list's order, so entry i of listaCursores matches the i-th
            // icon added here.
            listaCursores = new List<Cursor.tiposDeCursor>();
            listaCursores.Add(Cursor.tiposDeCursor.UnBloque);
            listaCursores.Add(Cursor.tiposDeCursor.UnBloqueMovil);
            listaCursores.Add(Cursor.tiposDeCursor.DosBloques);
            listaCursores.Add(Cursor.tiposDeCursor.CuatroBloques);
            listaCursores.Add(Cursor.tiposDeCursor.SeisBloques);

            foreach (Cursor.tiposDeCursor tipoCursor in listaCursores)
            {
                // Runs after the base constructor, so the base menu is already set up for
                // escalaGeneral when the icons go in.
                AñadirIcono(drawHelper.TexturaSegunCursor(tipoCursor), Color.White, 200, 200);
            }
        }

        public override void Update()
        {
            base.Update();
        }        
    }
}
