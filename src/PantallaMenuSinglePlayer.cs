/*
 * Single-player mode menu that lists three modes, shows the description of the highlighted one,
 * and on A opens the difficulty screen for that mode. Each frame PantallaActiva reads the menu
 * player's input and takes at most one action, checked in the order down, up, B (go back), A. Draw
 * paints the background, the menu and the selected paragraph, all driven by the screen's
 * transition value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Utils;

namespace Another_Puzzle_LIVE
{
    class PantallaMenuSinglePlayer:PantallaRetornable
    {
        Menu menu;
        List<String> textosMenu;

        Parrafo[] parrafoSinglePlayer;

        public PantallaMenuSinglePlayer(GestorPantallas gestorPantallas,Pantalla pantallaAnterior)
            : base(false, true, gestorPantallas, pantallaAnterior)
        {
            textosMenu = new List<string>();
            textosMenu.Add(Strings.modoKaos);
            textosMenu.Add(Strings.modoMix);
            textosMenu.Add(Strings.modoNormal);

            // Centres the list around y = 520: with three entries and a line spacing of 40, the
            // first line sits at 520 - 1.5 * 40 = 460.
            Vector2 posicionMenu = new Vector2(175, 520 - ((float)textosMenu.Count / 2) * Game1.fuenteCartelicos.LineSpacing);
            menu = new Menu(Game1.fuenteCartelicos, posicionMenu, Menu.JustificacionTexto.Izquierda, new TransicionMenu());
            foreach (string s in textosMenu)
            {
                Color color = Color.Bisque;
                menu.AñadeEntrada(Game1.fuenteCartelicos, s, color);
            }
            // Translucent full-width band behind the entries, starting half a line above the first
            // entry and one line tall for each entry.
            menu.AñadirMarco(new Rectangle(0, (int)(posicionMenu.Y - Game1.fuenteCartelicos.LineSpacing / 2), 1280, Game1.fuenteCartelicos.LineSpacing * textosMenu.Count), new Color(Color.Black, 0.4f));

            List<string> parrafoTemp = new List<string>();
            parrafoTemp.Add(Strings.parrafoKaos);
            parrafoTemp.Add(Strings.parrafoMezcla);
            parrafoTemp.Add(Strings.parrafoNormal);

            // One paragraph per entry, in the same order as textosMenu, because Draw picks the
            // paragraph by the menu's selected index.
            parrafoSinglePlayer = new Parrafo[parrafoTemp.Count];
            int i = 0;
            foreach (string s in parrafoTemp)
            {
                parrafoSinglePlayer[i] = new Parrafo(Game1.fuenteCartelicos, new Vector2(580, 240), Menu.JustificacionTexto.Izquierda, new TransicionParrafos());
                Color color = Color.Bisque;
                parrafoSinglePlayer[i].AñadeEntrada(Game1.fuenteCartelicos, s, color);
                i++;
            }
            //Añade fondo a los parrafos
            int altura = 200;
            int posY = 240;
            // Second band, added to the menu, covering x 520 to 1280 and y 140 to 340, centred on
            // the paragraphs' y of 240.
            menu.AñadirMarco(new Rectangle(520, posY - (altura / 2), 760, altura), new Color(Color.Black, 0.4f));
        }

        public override void Draw()
        {
            base.Draw();

            DrawHelper dh = Game1.drawHelper;

            dh.DibujaFondoMulticolor(TransicionNormalizada);

            menu.Draw(TransicionNormalizada, estadoPantalla);            
            // Uses the selected index straight into the paragraph array, which holds as long as
            // the menu and paragraph lists have the same length.
            parrafoSinglePlayer[menu.SeleccionMenu].Draw(TransicionNormalizada, estadoPantalla);
        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();
            EntradaHelper eh = Game1.entrada;
            PlayerIndex playerIndex = Game1.profileManager.PlayerIndexMenu;
            // The else-if chain allows one action per frame, so pressing down and A together only
            // moves the selection.
            if (eh.Abajo(playerIndex))
            {
                menu.BajaSeleccion();
            }
            else if (eh.Arriba(playerIndex))
            {
                menu.SubeSeleccion();
            }
            else if (eh.B(playerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                RetornaALaPantallaAnterior();
            }
            else if (eh.A(playerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.A);
                HaPulsadoA();
            }
        }

        private void HaPulsadoA()
        {
            // The selected entry's text is compared with the Strings values to choose the mode,
            // and this screen passes itself as the one to return to.
            String estaOpcion = textosMenu[menu.SeleccionMenu];
            if (estaOpcion == Strings.modoKaos)
            {
                gestorPantallas.CambiaPantalla(new PantallaMenuElegirDificultad(gestorPantallas,
                    Game1.juegosArcade.ModoChaos, this), this);
            }
            if (estaOpcion == Strings.modoMix)
            {
                gestorPantallas.CambiaPantalla(new PantallaMenuElegirDificultad(gestorPantallas,
                    Game1.juegosArcade.ModoMix, this), this);
            }
            if (estaOpcion == Strings.modoNormal)
            {
                gestorPantallas.CambiaPantalla(new PantallaMenuElegirDificultad(gestorPantallas,
                    Game1.juegosArcade.ModoNormal, this), this);
            }

            if (estaOpcion == Strings.modoPersonalizado)
            {
                gestorPantallas.CambiaPantalla(new PantallaMenuElegirDificultad(gestorPantallas,
                    Game1.juegosArcade.ModoCustom, this), this);
            }
        }
    }
}
