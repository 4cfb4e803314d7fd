/*
 * A screen that offers the three multiplayer modes (normal, Kaos and custom) and opens the
 * matching selection screen when A is pressed. The constructor builds a Menu and, in the same
 * order, one Parrafo per entry, so Draw can show the paragraph at the selected index.
 * PantallaActiva moves the selection with down and up, returns on B, and on A plays a sound and
 * calls HaPulsadoA. The selection screens are built with only gestorPantallas, and this screen is
 * passed only as CambiaPantalla's second argument.
 */
using System;
using System.Collections.Generic;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Another_Puzzle_LIVE
{
    class PantallaMenuMultiPlayerLocal : PantallaRetornable
    {
        #region Instanciacion de variables

        Menu menu;

        List<string> textosMenu;
        
        Parrafo[] parrafoMultiPlayer;
        #endregion

        #region Constructor
        public PantallaMenuMultiPlayerLocal(GestorPantallas gestorPantallas, Pantalla pantallaAnterior)
            : base(false, true, gestorPantallas, pantallaAnterior)
        {
            // Menú del modo cooperativo
            textosMenu = new List<string>();
            textosMenu.Add(Strings.modoNormal);
            textosMenu.Add(Strings.modoKaos);
            textosMenu.Add(Strings.modoPersonalizado);



            // With 3 entries, the block starts 1.5 line heights above y 520, so it is centred on
            // that line.
            Vector2 cabeceraMenu = new Vector2
                (175, 520 - ((textosMenu.Count / 2f) * (Game1.fuenteCartelicos.LineSpacing)));

            menu = new Menu(Game1.fuenteCartelicos, cabeceraMenu,
                Menu.JustificacionTexto.Izquierda, new TransicionMenu());

            foreach (string cadena in textosMenu)
            {
                menu.AñadeEntrada(Game1.fuenteCartelicos, cadena, Color.Bisque);
            }

            // Full-width strip from half a line above the first entry, one line high per entry.
            menu.AñadirMarco(
                new Rectangle(
                0,
                (int)cabeceraMenu.Y - (Game1.fuenteCartelicos.LineSpacing / 2),
                1280,
                Game1.fuenteCartelicos.LineSpacing * textosMenu.Count),
                new Color(Color.Black, 0.4f));

            // Parrafo explicativo del menu

            List<string> textosParrafo = new List<string>();
            textosParrafo.Add(Strings.parrafoNormalMulti);                
            textosParrafo.Add(Strings.parrafoKaosMulti);                
            textosParrafo.Add(Strings.parrafoPersonalizadoMulti);                

            // textosParrafo must match textosMenu in count and order, because Draw picks
            // parrafoMultiPlayer[menu.SeleccionMenu].
            parrafoMultiPlayer = new Parrafo[textosParrafo.Count];
            int iEntrada = 0;

            foreach (string cadena in textosParrafo)
            {
                parrafoMultiPlayer[iEntrada] = new Parrafo(Game1.fuenteCartelicos,
                    new Vector2(580, 240), Menu.JustificacionTexto.Izquierda, new TransicionParrafos());
                parrafoMultiPlayer[iEntrada].AñadeEntrada(Game1.fuenteCartelicos, cadena, Color.Bisque);
                iEntrada++;
            }
            // A 200-high frame centred on the paragraph's y of 240, so from 140 to 340, and 760
            // wide from x 520.
            int altura = 200;
            menu.AñadirMarco(
                new Rectangle(
                520,
                240 - (altura / 2),
                760,
                altura),
                new Color(Color.Black, 0.4f));
        }
        #endregion
        
        #region Draws
        public override void Draw()
        {
            base.Draw();
            DrawHelper drawHelper = Game1.drawHelper;
            drawHelper.DibujaFondoMulticolor(TransicionNormalizada);
            menu.Draw(TransicionNormalizada, estadoPantalla);
            parrafoMultiPlayer[menu.SeleccionMenu].Draw(TransicionNormalizada, estadoPantalla);
        }
        #endregion

        #region Actualizaciones

        public override void PantallaActiva()
        {
            base.PantallaActiva();
            EntradaHelper entrada = Game1.entrada;
            PlayerIndex index = Game1.profileManager.PlayerIndexMenu;

            // Only one branch runs per frame, with down checked first, then up, B and A.
            if (entrada.Abajo(index))
            {
                menu.BajaSeleccion();
            }
            else if (entrada.Arriba(index))
            {
                menu.SubeSeleccion();
            }
            else if (entrada.B(index))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                RetornaALaPantallaAnterior();
            }
            else if (entrada.A(index))
            {
                Menu.ReproduceSonido(Menu.Sonidos.A);
                HaPulsadoA();
            }
        }

        void HaPulsadoA()
        {
            // The choice depends on exact string equality with the mode strings; a text with no
            // match leaves the screen unchanged.
            string cadena = textosMenu[menu.SeleccionMenu];

            if (cadena == Strings.modoNormal)
            {
                gestorPantallas.CambiaPantalla(new PantallaSeleccionMultiNormal(gestorPantallas), this);
            }
            if (cadena == Strings.modoKaos)
            {
                gestorPantallas.CambiaPantalla(new PantallaSeleccionMultiKaos(gestorPantallas), this);
            }
            if (cadena == Strings.modoPersonalizado)
            {
                gestorPantallas.CambiaPantalla(new PantallaSeleccionMultiCustom(gestorPantallas), this);
            }
        }
        #endregion
    }
}
