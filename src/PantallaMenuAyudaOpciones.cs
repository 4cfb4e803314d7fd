/*
 * Shows the help-and-options menu: six entries on the left and, beside them, the paragraph for
 * whichever entry is selected. Each frame PantallaActiva reads the menu player's pad to move the
 * selection, go back with B or act with A. HaPulsadoA turns the selected entry into a screen
 * change or a storage reselection by comparing its text with the localized strings. The entries
 * and the paragraphs are two lists kept in the same order, so one selection index serves both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Pantallas.pantallasAyuda;
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Pantallas.PantallasDeMenu;

namespace Another_Puzzle_LIVE
{
    class PantallaMenuAyudaOpciones:PantallaRetornable
    {
        Menu menu;
        Parrafo[] parrafosAyuda;
        /// <summary>
        /// The order here fixes both the menu positions and the paragraph shown for each, so it
        /// must match textosParrafos below.
        /// </summary>
        List<string> textosMenu;
        public PantallaMenuAyudaOpciones(GestorPantallas gestorPantallas, Pantalla pantallaAnterior)
            :base(false,true,gestorPantallas, pantallaAnterior)
        {
            textosMenu = new List<string>();
            textosMenu.Add(Strings.estadisticasDelJugador);
            textosMenu.Add(Strings.comoJugar);
            textosMenu.Add(Strings.demostracion);
            textosMenu.Add(Strings.opciones);
            textosMenu.Add(Strings.seleccionarAlmacenamiento);
            textosMenu.Add(Strings.creditos);
            
            // Centres the menu block vertically on y = 520: with six entries, the top sits three
            // line heights above 520.
            Vector2 origenMenu = new Vector2(175, 520 - (textosMenu.Count/2f) * Game1.fuenteCartelicos.LineSpacing);
            
            menu = new Menu(Game1.fuenteCartelicos, 
                            origenMenu, 
                            Menu.JustificacionTexto.Izquierda, 
                            new TransicionMenu());

            Color elColor;
            // Every entry gets the same colour, so the loop only supplies the text.
            foreach (string texto in textosMenu)
            {
                elColor = Color.Bisque;
                menu.AñadeEntrada(Game1.fuenteCartelicos, texto, elColor);
            }

            // The backing band spans the full 1280-pixel width, starts half a line above the first
            // entry and is one line tall per entry, so it covers the whole list.
            menu.AñadirMarco(new Rectangle(0,
                                            (int)(origenMenu.Y - Game1.fuenteCartelicos.LineSpacing / 2),
                                            1280, Game1.fuenteCartelicos.LineSpacing*(textosMenu.Count)),
                                            new Color(Color.Black, 0.4f));


            // These stay in the same order as textosMenu, so the paragraph at index n describes
            // menu entry n.
            List<string> textosParrafos = new List<string>();
            textosParrafos.Add(Strings.parrafoEstadisticas);
            textosParrafos.Add(Strings.parrafoComoJugar);
            textosParrafos.Add(Strings.parrafoDemostracion);
            textosParrafos.Add(Strings.parrafoOpciones);
            textosParrafos.Add(Strings.parrafoCambiarAlmacenamiento);
            textosParrafos.Add(Strings.parrafoCreditos);
            
            parrafosAyuda = new Parrafo[textosParrafos.Count];
            int contador = 0;

            foreach (string texto in textosParrafos)
            {
                // Every paragraph is placed at the same point, (580, 240), because only the
                // selected one is drawn at a time.
                parrafosAyuda[contador] = new Parrafo(
                    Game1.fuenteCartelicos,
                    new Vector2(580, 240),
                    Menu.JustificacionTexto.Izquierda,
                    new TransicionParrafos());

                elColor = Color.Bisque;
                parrafosAyuda[contador].AñadeEntrada(Game1.fuenteCartelicos, texto, elColor);
                contador++;
            }

            // A second dark band, 200 pixels tall and centred on the paragraph's y of 240 (from
            // 140 to 340), spans x 520 to 1280 behind the paragraph. It is attached to the menu
            // rather than to any paragraph.
            int altura = 200;
            int posY = 240;
            menu.AñadirMarco(new Rectangle(520, posY - altura / 2, 760, altura), new Color(Color.Black, 0.4f));
        }
        public override void Draw()
        {
            base.Draw();

            DrawHelper d = Game1.drawHelper;
            // The background is drawn first so that the menu and the paragraph appear over it.
            d.DibujaFondoMulticolor(TransicionNormalizada);

            menu.Draw(TransicionNormalizada, estadoPantalla);
            
            // Indexed by the menu selection, so parrafosAyuda needs as many entries as the
            // menu.
            parrafosAyuda[menu.SeleccionMenu].Draw(TransicionNormalizada, estadoPantalla);
        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();
            Game1.reproductorMusica.Play(ReproductorMusica.Musicas.musicaMenu);

            EntradaHelper entrada = Game1.entrada;
            PlayerIndex index = Game1.profileManager.PlayerIndexMenu;

            // The else-if chain handles one input per frame, in the order down, up, B, A, so when
            // several are pressed together only the first match acts.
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
            // Actions are chosen by comparing the selected text with the localized strings through
            // independent ifs, so the entry texts must stay distinct from one another.
            string textoActual = textosMenu[menu.SeleccionMenu];
            if (textoActual == Strings.estadisticasDelJugador)
            {
                // The statistics screen receives a new copy of this menu, whose own back target is
                // a new main menu, as the screen to continue to; this instance is not reused.
                PantallaMenuAyudaOpciones siguiente = new PantallaMenuAyudaOpciones(gestorPantallas, new PantallaMenuPrincipal(gestorPantallas));
                PantallaEstadisticasUnJugador pantallaEstadisticas = new PantallaEstadisticasUnJugador(Game1.profileManager.ProfileMenus, PantallaEstadisticasUnJugador.TipoEstadistica.total, gestorPantallas, Game1.profileManager.ProfileMenus.Estadisticas, siguiente);
                gestorPantallas.CambiaPantalla(pantallaEstadisticas, this);
            }
            if (textoActual == Strings.seleccionarAlmacenamiento)
            {
                // Storage reselection works by resetting the menu profile's initialized flag and
                // running its initialization again; no screen change happens for this entry.
                Profile p = Game1.profileManager.ProfileMenus;
                p.inicializado = false;
                p.Inicializa();
            }
            if (textoActual == Strings.comoJugar)
            {
                PantallaAyuda pantallaCambio = new PantallaAyuda (0, this);
                gestorPantallas.CambiaPantalla(pantallaCambio, this);
            }
            if (textoActual == Strings.demostracion)//Demostracion
            {
                gestorPantallas.CambiaPantalla(new PantallaJuegoDemo(this, true, gestorPantallas), this);
            }
            if (textoActual == Strings.opciones)
            {
                gestorPantallas.CambiaPantalla(new PantallaMenuOpciones(gestorPantallas, this), this);
            }
            if (textoActual == Strings.creditos)
            {
                // The chain is built from its end backwards because each screen takes the one that
                // follows it: credits, then the black transition into credits, then
                // PantallaCalralia, then the first transition, which is the one switched to.
                PantallaCreditos pantallaCreditos = new PantallaCreditos (false,this);
                PantallaTransicionNegro transicionACreditos = new PantallaTransicionNegro(pantallaCreditos, gestorPantallas);

                PantallaCalralia pantallaCalralia = new PantallaCalralia(gestorPantallas.game1, false, transicionACreditos, gestorPantallas);
                // Credits are reached through two black transitions with the PantallaCalralia screen
                // between them.
                PantallaTransicionNegro transicionA = new PantallaTransicionNegro(pantallaCalralia, gestorPantallas);
                gestorPantallas.CambiaPantalla(transicionA, this);
            }
        }
    }
}
