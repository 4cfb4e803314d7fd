/*
 * Shows an Xbox LIVE player-match menu with three options: create a session, join one, or invite a
 * friend. A description paragraph follows the highlighted option. Menu entries and paragraphs are
 * built in the same order, so SeleccionMenu indexes both. PantallaActiva acts on at most one input
 * per frame. Pressing A goes to HaPulsadoA, which makes a PlayerMatch session call. Only when that
 * call returns true does it move to the network selection screen, passing a flag that is true only
 * for the invite option.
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
    class PantallaMenuMultiPlayerXboxLive : PantallaRetornable
    {
        private Menu menu;
		private Parrafo[] parrafoXboxLive;
        private List<String> textosMenu;

        public PantallaMenuMultiPlayerXboxLive(GestorPantallas gestorPantallas, Pantalla pantallaAnterior)
            : base(false, true, gestorPantallas, pantallaAnterior)
        {
            this.textosMenu = new List<string>();
            textosMenu.Add(Strings.crearSesion);
            textosMenu.Add(Strings.unirseSesion);
			textosMenu.Add(Strings.invitarAUnAmigo);
            // With three entries, the menu starts 1.5 lines above Y 520. For example, with a
            // LineSpacing of 40 it starts at Y 460.
            Vector2 posicion = new Vector2(175, 520 - textosMenu.Count / 2f * Game1.fuenteCartelicos.LineSpacing);
            this.menu = new Menu(Game1.fuenteCartelicos, posicion, Menu.JustificacionTexto.Izquierda, new TransicionMenu());
            Color colorTexto;
            foreach (String textoMenu in textosMenu)
            {
                colorTexto = Color.Bisque;
                menu.AñadeEntrada(Game1.fuenteCartelicos, textoMenu, colorTexto); 
            }
			// Backdrop across the full width, from half a line above the first entry, LineSpacing
			// × 3 tall.
			menu.AñadirMarco(new Rectangle(0, (int)(posicion.Y - Game1.fuenteCartelicos.LineSpacing / 2), 1280, Game1.fuenteCartelicos.LineSpacing * textosMenu.Count), new Color(Color.Black, 0.4f));

			List<String> textosParrafosXboxLive = new List<String>();
			textosParrafosXboxLive.Add(Strings.parrafoCrearSesion);
			textosParrafosXboxLive.Add(Strings.parrafoUnirseSesion);
			textosParrafosXboxLive.Add(Strings.parrafoInvitarAmigo);
			// Sized from the paragraph list, which must keep the same count and order as
			// textosMenu.
			this.parrafoXboxLive = new Parrafo[textosParrafosXboxLive.Count];
			int cont = 0;
			foreach (String textoParrafoXboxLive in textosParrafosXboxLive)
			{
				parrafoXboxLive[cont] = new Parrafo(Game1.fuenteCartelicos, new Vector2(580, 240), Menu.JustificacionTexto.Izquierda, new TransicionParrafos());
				colorTexto = Color.Bisque;
			    parrafoXboxLive[cont].AñadeEntrada(Game1.fuenteCartelicos, textoParrafoXboxLive, colorTexto); 
				cont++;
			}
			int alturaMarcoParrafo = 200;
			int posicionParrafoY = 240;
			// Paragraph backdrop added to the menu. It covers X 520 to 1280 and Y 140 to 340
			// around the shared paragraph point.
			menu.AñadirMarco(new Rectangle(520, posicionParrafoY - alturaMarcoParrafo / 2, 760, alturaMarcoParrafo), new Color(Color.Black, 0.4f));
        }

        public override void Draw()
        {
            base.Draw();
            Game1.drawHelper.DibujaFondoMulticolor(TransicionNormalizada);
            menu.Draw(TransicionNormalizada, estadoPantalla);
			// Only the paragraph for the highlighted entry is drawn.
			parrafoXboxLive[menu.SeleccionMenu].Draw(TransicionNormalizada, estadoPantalla);
        }

		public override void PantallaActiva()
		{
			base.PantallaActiva();
			EntradaHelper entrada = Game1.entrada;
			PlayerIndex jugador = Game1.profileManager.PlayerIndexMenu;
			// Returning after each action means only the first matching input, in the order Down,
			// Up, B, A, is handled per frame.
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
            // The branch is chosen by matching text against Strings, so two options with equal
            // strings would both run.
            String textoEntrada = textosMenu[menu.SeleccionMenu];
            if (textoEntrada == Strings.crearSesion)
            {
                if (Game1.networkHelper.CreateSession(NetworkSessionType.PlayerMatch))
                {
                    this.gestorPantallas.CambiaPantalla(new PantallaSeleccionMultiNETWORK(false, gestorPantallas), this);
                }
            }
            if (textoEntrada == Strings.unirseSesion)
            {
                if (Game1.networkHelper.JoinSession(NetworkSessionType.PlayerMatch))
                {
                    this.gestorPantallas.CambiaPantalla(new PantallaSeleccionMultiNETWORK(false, gestorPantallas), this);
                }
            }
            if (textoEntrada == Strings.invitarAUnAmigo)
            {
                // Inviting creates a session exactly like the first option. The only difference is
                // the true passed to the next screen.
                if (Game1.networkHelper.CreateSession(NetworkSessionType.PlayerMatch))
                {
                    this.gestorPantallas.CambiaPantalla(new PantallaSeleccionMultiNETWORK(true, gestorPantallas), this);
                }
            }
        }
    }
}
