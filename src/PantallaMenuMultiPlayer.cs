/*
 * A screen that offers three multiplayer options and opens the matching next screen when A is
 * pressed. The constructor fills a Menu and builds one Parrafo per entry in the same order, so
 * Draw can show the paragraph at the menu's selected index. PantallaActiva reads the menu player's
 * input on each active frame: down and up move the selection, B returns to the previous screen,
 * and A plays a sound and calls HaPulsadoA. HaPulsadoA matches the selected text against the
 * strings to pick the screen.
 */
using System;
using System.Collections.Generic;
using Another_Puzzle_LIVE.Pantallas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Another_Puzzle_LIVE
{
    class PantallaMenuMultiPlayer : PantallaRetornable
    {
        #region Instanciacion de variables

        Menu menu;

        List<string> textosMenu;
        
        Parrafo[] parrafoMultiPlayer;
        #endregion

        #region Constructor
        public PantallaMenuMultiPlayer(GestorPantallas gestorPantallas, Pantalla pantallaRetorno)
            : base(false, true, gestorPantallas, pantallaRetorno)
        {
            // Menú de elección del tipo de multijugador. Sólo Modo Versus
            textosMenu = new List<string>();
            textosMenu.Add(Strings.juegoLocal);
            textosMenu.Add(Strings.juegoRedLocal);
            textosMenu.Add(Strings.juegoXboxLive);

            // Centres the menu block vertically on y 520: with 3 entries it starts 1.5 line
            // heights above it.
            Vector2 cabeceraMenu = new Vector2
                (175, 520 - ((textosMenu.Count / 2f) * (Game1.fuenteCartelicos.LineSpacing)));

            menu = new Menu(Game1.fuenteCartelicos, cabeceraMenu,
                Menu.JustificacionTexto.Izquierda, new TransicionMenu());

            foreach (string cadena in textosMenu)
            {
                menu.AñadeEntrada(Game1.fuenteCartelicos, cadena, Color.Bisque);
            }

            // Full-width backing strip that starts half a line above the first entry and is one
            // line high per entry.
            menu.AñadirMarco(
                new Rectangle(
                0,
                (int)cabeceraMenu.Y - (Game1.fuenteCartelicos.LineSpacing / 2),
                1280,
                Game1.fuenteCartelicos.LineSpacing * textosMenu.Count),
                new Color(Color.Black, 0.4f));

            // Parrafo explicativo del menu

                List<string> textosParrafo = new List<string>();
                textosParrafo.Add(Strings.parrafoJuegoLocal);
                textosParrafo.Add(Strings.parrafoJuegoRedLocal);
                textosParrafo.Add(Strings.parrafoJuegoXboxLive);

                // One paragraph per menu entry, all at (580, 240). textosParrafo must keep the
                // same count and order as textosMenu, because Draw indexes this array with
                // SeleccionMenu.
                parrafoMultiPlayer = new Parrafo[textosParrafo.Count];
                int iEntrada = 0;

                foreach (string cadena in textosParrafo)
                {
                    parrafoMultiPlayer[iEntrada] = new Parrafo(Game1.fuenteCartelicos,
                        new Vector2(580, 240), Menu.JustificacionTexto.Izquierda, new TransicionParrafos());
                    parrafoMultiPlayer[iEntrada].AñadeEntrada(Game1.fuenteCartelicos, cadena, Color.Bisque);
                    iEntrada++;
                }

                    int altura = 200;
                    // Second frame, 200 high and centred on the paragraph's y of 240, so it spans
                    // 140 to 340. It is 760 wide from x 520.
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
            // Only the paragraph for the current selection is drawn.
            parrafoMultiPlayer[menu.SeleccionMenu].Draw(TransicionNormalizada, estadoPantalla);
        }
        #endregion
        #region Actualizaciones

        ///
        /// Gestiona la entrada del jugador mientras la pantalla está activa:
        /// mueve la selección del menú, vuelve atrás o confirma la opción
        /// 
        public override void PantallaActiva()
        {
            base.PantallaActiva();
            EntradaHelper entrada = Game1.entrada;
            PlayerIndex index = Game1.profileManager.PlayerIndexMenu;

            // The else-if chain handles one action per frame, checked in the order down, up, B,
            // then A.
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

        ///
        /// Cambia a la pantalla del tipo de multijugador seleccionado al pulsar el botón A
        /// 
        void HaPulsadoA()
        {
            // Picks the next screen by comparing the selected text with the strings, so the three
            // entries must be distinct. A text with no match opens nothing. Each new screen
            // receives this one both as its constructor argument and in CambiaPantalla.
            string cadena = textosMenu[menu.SeleccionMenu];

            if (cadena == Strings.juegoLocal)
            {
                gestorPantallas.CambiaPantalla(new PantallaMenuMultiPlayerLocal(gestorPantallas, this), this);
            }
            if (cadena == Strings.juegoRedLocal)
            {
                gestorPantallas.CambiaPantalla(new PantallaMenuMultiPlayerSystemLink(gestorPantallas, this), this);
            }
            if (cadena == Strings.juegoXboxLive)
            {
                gestorPantallas.CambiaPantalla(new PantallaMenuMultiPlayerXboxLive(gestorPantallas, this), this);
            }
        }
        #endregion
    }
}
