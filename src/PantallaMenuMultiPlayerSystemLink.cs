/*
 * Shows a System Link menu with two options, create a session or join one, and a description
 * paragraph that follows the highlighted option. The constructor builds the menu entries and one
 * paragraph per option in the same order. Because of that, the menu's selection index also indexes
 * the paragraph array. Each active frame, PantallaActiva acts on at most one input from the menu
 * player. Pressing A goes to HaPulsadoA, which moves to the network selection screen only when the
 * session call returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Another_Puzzle_LIVE;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace Another_Puzzle_LIVE
{
    class PantallaMenuMultiPlayerSystemLink : PantallaRetornable
    {
        private Menu menu;
		private Parrafo[] parrafoSystemLink;
        private List<String> textosMenu;
        public PantallaMenuMultiPlayerSystemLink(GestorPantallas gestorPantallas, Pantalla pantallaAnterior)
            : base(false, true, gestorPantallas, pantallaAnterior)
        {
            this.textosMenu = new List<string>();
            textosMenu.Add(Strings.crearSesion);
            textosMenu.Add(Strings.unirseSesion);
            // Centres the entries vertically on Y 520 by subtracting half the menu height. With
            // two entries and a LineSpacing of 40, Y is 520 - 1 × 40 = 480.
            Vector2 posicion = new Vector2(175, 520 - textosMenu.Count / 2f * Game1.fuenteCartelicos.LineSpacing);
            this.menu = new Menu(Game1.fuenteCartelicos, posicion, Menu.JustificacionTexto.Izquierda, new TransicionMenu());
            Color colorTexto;
            foreach (String textoMenu in textosMenu)
            {
                colorTexto = Color.Bisque;
                menu.AñadeEntrada(Game1.fuenteCartelicos, textoMenu, colorTexto); 
            }
            // Full-width backdrop that starts half a line above the first entry and is LineSpacing
            // × count tall, so it covers every entry.
            menu.AñadirMarco(new Rectangle(0, (int)(posicion.Y - Game1.fuenteCartelicos.LineSpacing / 2), 1280, Game1.fuenteCartelicos.LineSpacing * textosMenu.Count), new Color(Color.Black, 0.4f));

			List<String> textosParrafosSystemLink = new List<String>();
			textosParrafosSystemLink.Add(Strings.parrafoCrearSesion);
			textosParrafosSystemLink.Add(Strings.parrafoUnirseSesion);
			this.parrafoSystemLink = new Parrafo[textosParrafosSystemLink.Count];
			int cont = 0;
			foreach (String textoParrafoSystemLink in textosParrafosSystemLink)
			{
				// Every paragraph shares the point (580, 240), since Draw shows only the one
				// matching the selection.
				parrafoSystemLink[cont] = new Parrafo(Game1.fuenteCartelicos, new Vector2(580, 240), Menu.JustificacionTexto.Izquierda, new TransicionParrafos());
				colorTexto = Color.Bisque;
			    parrafoSystemLink[cont].AñadeEntrada(Game1.fuenteCartelicos, textoParrafoSystemLink, colorTexto); 
				cont++;
			}
			int alturaMarcoParrafo = 200;
			int posicionParrafoY = 240;
			// The paragraph's backdrop is attached to the menu. It spans X 520 to 1280 and Y 140
			// to 340, centred on the paragraph's Y of 240.
			menu.AñadirMarco(new Rectangle(520, posicionParrafoY - alturaMarcoParrafo / 2, 760, alturaMarcoParrafo), new Color(Color.Black, 0.4f));
        }
        public override void Draw()
        {
            base.Draw();
            Game1.drawHelper.DibujaFondoMulticolor(TransicionNormalizada);
            menu.Draw(TransicionNormalizada, estadoPantalla);
			// Indexing by SeleccionMenu depends on there being exactly one paragraph per menu
			// entry.
			parrafoSystemLink[menu.SeleccionMenu].Draw(TransicionNormalizada, estadoPantalla);
        }
		public override void PantallaActiva()
		{
			base.PantallaActiva();
			EntradaHelper entrada = Game1.entrada;
			PlayerIndex jugador = Game1.profileManager.PlayerIndexMenu;
			// Each handled input returns at once, so Down wins over Up, B and A when several are
			// pressed in the same frame.
			if (entrada.Abajo(jugador))
			{
				this.menu.BajaSeleccion();
				return;
			}
			if (entrada.Arriba(jugador))
			{
				this.menu.SubeSeleccion();
				return;
			}
			if (entrada.B(jugador))
			{
				Menu.ReproduceSonido(Menu.Sonidos.B);
				base.RetornaALaPantallaAnterior();
				return;
			}
			if (entrada.A(jugador))
			{
				Menu.ReproduceSonido(Menu.Sonidos.A);
				this.HaPulsadoA();
			}
		}
        private void HaPulsadoA()
        {
            // The option is found by comparing the selected entry's text with the Strings values,
            // not by its position.
            String textoEntrada = textosMenu[menu.SeleccionMenu];
            if (textoEntrada == Strings.crearSesion)
            {
                // If CreateSession returns false, the screen stays as it is.
                if (Game1.networkHelper.CreateSession(NetworkSessionType.SystemLink))
                {
                    this.gestorPantallas.CambiaPantalla(new PantallaSeleccionMultiNETWORK(false, gestorPantallas), this);
                }
            }
            if (textoEntrada == Strings.unirseSesion)
            {
                if (Game1.networkHelper.JoinSession(NetworkSessionType.SystemLink))
                {
                    this.gestorPantallas.CambiaPantalla(new PantallaSeleccionMultiNETWORK(false, gestorPantallas), this);
                }
            }
        }
    }
}
