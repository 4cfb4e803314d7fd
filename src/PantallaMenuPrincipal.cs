/*
 * Builds and runs the main menu. The entries are created from localized strings, and the buy entry
 * is added only in trial mode. The menu is drawn over a multicolour background and a pulsing logo.
 * While the screen is active, each frame reads the menu player's input: up and down move the
 * selection, B returns to login, and A acts on the selected entry. Long inactivity starts the demo
 * screen. The selection is turned back into an action by comparing the entry's text, so textosMenu
 * and the menu entries must be added in the same order. Update rebuilds the whole screen when the
 * trial state changes, so the buy entry appears or disappears.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.Pantallas;
#endregion

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Menú donde se elige si jugar en modo single o multi,
    /// o si ir al registro de jugador
    /// </summary>
    public class PantallaMenuPrincipal : Pantalla
    {
        Menu menu;
        List<string> textosMenu;
        private ProfileManager profileManager = Game1.profileManager;

        /// <summary>
        /// The trial state is captured when the screen is created; Update compares it each frame to
        /// detect a change while the menu is open.
        /// </summary>
        private bool esDemo = Guide.IsTrialMode;

        /// <inheritdoc />
        public PantallaMenuPrincipal(GestorPantallas gestorPantallas)
            : base(false, true, gestorPantallas)
        {
            // Resetting inactivity here restarts the idle-demo countdown checked in PantallaActiva
            // each time a new menu is built.
            Game1.entrada.ReseteaInactividad(Game1.profileManager.PlayerIndexMenu);
            textosMenu = new List<string>();
            textosMenu.Add(Strings.unJugador);
            textosMenu.Add(Strings.multijugador);
            textosMenu.Add(Strings.ayudaYopciones);
            // Because this entry is optional, the menu has four or five entries. Selections are
            // therefore resolved by text rather than by fixed index.
            if (Guide.IsTrialMode)
            {
                textosMenu.Add(Strings.comprarJuego);
            }
            textosMenu.Add(Strings.salirDelJuego);

            // The block is centred vertically on y = 520. For example, 5 entries with a
            // LineSpacing of 40 give 520 - 2.5 * 40 = 420 for the first line.
            Vector2 posicionMenu =
                new Vector2(
                    175,
                    520 -
                    textosMenu.Count / 2f * Game1.fuenteCartelicos.LineSpacing);

            menu = new Menu(Game1.fuenteCartelicos, posicionMenu, Menu.JustificacionTexto.Izquierda, new TransicionMenu());

            foreach (string texto in textosMenu)
            {
                Color colorTexto = Color.Bisque;
                // The buy entry is drawn in salmon so it stands out from the bisque entries.
                if (texto == Strings.comprarJuego)
                {
                    colorTexto = Color.Salmon;
                }
                menu.AñadeEntrada(Game1.fuenteCartelicos, texto, colorTexto);
            }

            // The backdrop spans the full 1280 width, starts half a line above the first entry and
            // is one line tall per entry, in black at 0.4 alpha.
            menu.AñadirMarco(
                new Rectangle(
                    0,
                    (int)(posicionMenu.Y - Game1.fuenteCartelicos.LineSpacing / 2),
                    1280,
                    Game1.fuenteCartelicos.LineSpacing * textosMenu.Count),
                    new Color(Color.Black, 0.4f));
        }

        /// <inheritdoc />
        public override void Draw()
        {
            base.Draw();
            DrawHelper dHelper = Game1.drawHelper;
            dHelper.DibujaFondoMulticolor(TransicionNormalizada);
            dHelper.DibujaLogo(TransicionNormalizada, Game1.drawHelper.Pulsate(0.5f) + 0.5f);
            menu.Draw(TransicionNormalizada, estadoPantalla);
        }

        /// <inheritdoc />
        public override void Update()
        {
            base.Update();
            // esDemo is updated before the switch, so this screen does not trigger the rebuild
            // again; the new instance rebuilds the entries for the new trial state.
            if (esDemo != Guide.IsTrialMode)
            {
                esDemo = Guide.IsTrialMode;
                gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(gestorPantallas), this);
            }
        }

        /// <inheritdoc />
        public override void PantallaActiva()
        {
            Game1.reproductorMusica.Play(ReproductorMusica.Musicas.musicaMenu);
            if (!Game1.heDichoWellcome && !Guide.IsVisible)
            {
                Game1.vozRobot.ReproduceFrase(VozRobot.FrasesRobot.wellcome);
                Game1.heDichoWellcome = true;
            }
            EntradaHelper eHelper = Game1.entrada;
            PlayerIndex playerIndex = this.profileManager.PlayerIndexMenu;
            // When the inactivity time passes 1800, the demo screen is started. The input checks
            // below still run in the same frame.
            if (eHelper.TiempoInactividad(playerIndex) > 1800)
            {
                gestorPantallas.CambiaPantalla(new PantallaJuegoDemo(this, false, gestorPantallas), this);
            }
            // The else-if chain allows one action per frame, with priority down, up, B, then A.
            if (eHelper.Abajo(playerIndex))
            {
                menu.BajaSeleccion();
            }
            else if (eHelper.Arriba(playerIndex))
            {
                menu.SubeSeleccion();
            }
            else if (eHelper.B(playerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                gestorPantallas.CambiaPantalla(new PantallaLogin(gestorPantallas), this);
            }
            else if (eHelper.A(playerIndex))
            {
                Menu.ReproduceSonido(Menu.Sonidos.A);
                HaPulsadoA();
            }

            base.PantallaActiva();
        }

        private void HaPulsadoA()
        {
            // The index comes from the menu but is looked up in textosMenu, which works only
            // because both were filled in the same order.
            string textoSeleccion = textosMenu[menu.SeleccionMenu];

            if (textoSeleccion == Strings.unJugador)
            {
                gestorPantallas.CambiaPantalla(
                    new PantallaMenuSinglePlayer(gestorPantallas, this), this);
            }
            if (textoSeleccion == Strings.multijugador)
            {
                gestorPantallas.CambiaPantalla(
                    new PantallaMenuMultiPlayer(gestorPantallas, this), this);
            }
            if (textoSeleccion == Strings.ayudaYopciones)
            {
                gestorPantallas.CambiaPantalla(
                    new PantallaMenuAyudaOpciones(gestorPantallas, this), this);
            }
            // Opening the marketplace can throw. A privilege error shows a localized message; any
            // other exception shows its own message, and its type is written to the trace.
            if (textoSeleccion == Strings.comprarJuego)
            {
                try
                {
                    Guide.ShowMarketplace(Game1.profileManager.PlayerIndexMenu);
                }
                catch (GamerPrivilegeException)
                {
                    Game1.MensajeEnPantalla(Strings.insuficientesPrivilegios);
                }
                catch (Exception exeption)
                {
                    Game1.MensajeEnPantalla(exeption.Message);
                    System.Diagnostics.Trace.WriteLine(exeption.GetType().ToString());
                }
            }
            if (textoSeleccion == Strings.salirDelJuego)
            {
                // Exiting only starts this screen's off transition; no other screen is switched to
                // here.
                estadoPantalla = EstadosPantalla.TransicionOFF;
            }
        }
    }
}
