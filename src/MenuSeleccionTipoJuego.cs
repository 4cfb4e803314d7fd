/*
 * Builds an icon menu of game types. Nine tiposDeJuego values are listed, and one 150 by 150
 * white-tinted icon is added per value, in list order, using the texture DrawHelper returns for
 * that type. Update only runs MenuIconos' own update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Another_Puzzle_LIVE
{
    public class MenuSeleccionTipoJuego : MenuIconos
    {
        #region Instanciacion de variables
        float escalaGeneral;
        public List<Game1.tiposDeJuego> listaTiposJuego;
        public Vector2 coordenadaOrigenPanel;
        DrawHelper drawHelper = Game1.drawHelper;
        #endregion

        #region Constructor
        public MenuSeleccionTipoJuego(float escalaGeneral)
            :base(escalaGeneral)
        {
            this.escalaGeneral = escalaGeneral;

            // The list order is the icon order: the value at each position in listaTiposJuego
            // pairs with the icon added at the same step. Reordering here reorders the icons.
            listaTiposJuego = new List<Game1.tiposDeJuego>();
            listaTiposJuego.Add(Game1.tiposDeJuego.DosConnectadas);
            listaTiposJuego.Add(Game1.tiposDeJuego.TresConectadas);
            listaTiposJuego.Add(Game1.tiposDeJuego.CuatroConectadas);
            listaTiposJuego.Add(Game1.tiposDeJuego.CincoConectadas);
            listaTiposJuego.Add(Game1.tiposDeJuego.TresEnLinea);
            listaTiposJuego.Add(Game1.tiposDeJuego.CuatroEnLinea);
            listaTiposJuego.Add(Game1.tiposDeJuego.CincoEnLinea);
            listaTiposJuego.Add(Game1.tiposDeJuego.SeisEnLinea);
            listaTiposJuego.Add(Game1.tiposDeJuego.DosPorDos);

            foreach (Game1.tiposDeJuego tipoJuego in listaTiposJuego)
            {
                AñadirIcono(drawHelper.TexturaSegunTipoDeJuego(tipoJuego), Color.White, 150, 150);
            }
        }
        #endregion

        #region Actualizaciones
        public override void Update()
        {
            base.Update();
        }
        #endregion
        
    }
}
