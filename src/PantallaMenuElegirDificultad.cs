/*
 * Difficulty screen for a single-player arcade mode, showing five difficulty options in a framed
 * left-aligned menu beside a framed prompt. Input comes from the menu controller in
 * PantallaActiva: B returns to the previous screen. A turns the highlighted label into a
 * difficulty, builds a GestorPartidaArcade with it, and replaces this screen with the next one for
 * the chosen arcade mode.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Collections.Generic;
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje.seleccionPorFases;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    class PantallaMenuElegirDificultad : Another_Puzzle_LIVE.Pantallas.PantallaRetornable
    {
        private Game1.juegosArcade juegoArcade;
        private Gamer jugador;
        private Menu menu;
        private Parrafo parrafoElegirDificultad;
        /// <summary>
        /// The labels are kept so HaPulsadoA can map the selected index back to its text.
        /// </summary>
        private List<string> textosMenu;

        public PantallaMenuElegirDificultad(
            GestorPantallas gestorPantallas, 
            Game1.juegosArcade juegoArcade, 
            Pantalla pantallaRetorno)
            : base(false, true, gestorPantallas, pantallaRetorno)
        {
            this.juegoArcade = juegoArcade;
            // This gamer is passed only to the Chaos screen; the other branches read
            // ProfileMenus.gamer again when A is pressed.
            jugador = Game1.profileManager.ProfileMenus.gamer;

            textosMenu = new List<string>();
            textosMenu.Add(Strings.dificultadMuyFacil);
            textosMenu.Add(Strings.dificultadFacil);
            textosMenu.Add(Strings.dificultadNormal);
            textosMenu.Add(Strings.dificultadDificil);
            textosMenu.Add(Strings.dificultadExtrema);

            // The menu is centered vertically on y=520: with five entries and a LineSpacing of 40,
            // Y is 520 − 2.5·40 = 420.
            Vector2 coordenadasMenu = new Vector2(175f, 520f - textosMenu.Count / 2f * Game1.fuenteCartelicos.LineSpacing);
            menu = new Menu(Game1.fuenteCartelicos, coordenadasMenu, Menu.JustificacionTexto.Izquierda, new TransicionMenu());
            // Index 2 is the third entry added, the normal difficulty, so that is the starting
            // highlight.
            menu.SeleccionMenu = 2;
            foreach (string textoMenu in textosMenu)
            {
                Color color = Color.Bisque;

                menu.AñadeEntrada(Game1.fuenteCartelicos, textoMenu, color);
            }
            // The frame starts half a line above the first entry and spans the full 1280 width
            // with one line of height per entry; with LineSpacing 40 that is top 400, height 200.
            menu.AñadirMarco(
                new Rectangle(
                    0, (int)(coordenadasMenu.Y - Game1.fuenteCartelicos.LineSpacing / 2), 1280, 
                    Game1.fuenteCartelicos.LineSpacing * textosMenu.Count),
                new Color(Color.Black, 0.4f));

            parrafoElegirDificultad = new Parrafo(
                Game1.fuenteCartelicos,
                new Vector2(580f, 240f),
                Menu.JustificacionTexto.Izquierda,
                new TransicionParrafos()
            );
            parrafoElegirDificultad.AñadeEntrada(Game1.fuenteCartelicos, Strings.eligeNivelDificultad, Color.Bisque);

            {
                // The frame is 200 tall and centered on y=240, so it spans y 140 to 340 and x 520
                // to 1280.
                int altoParrafo = 200;
                int posYCentroParrafo = 240;
                parrafoElegirDificultad.AñadirMarco(
                    new Rectangle(520, posYCentroParrafo - altoParrafo / 2, 760, altoParrafo), 
                    new Color(Color.Black, 0.4f)
                );
            }
        }

        public override void Draw()
        {
            base.Draw();

            DrawHelper drawHelper = Game1.drawHelper;

            drawHelper.DibujaFondoMulticolor(TransicionNormalizada);

            menu.Draw(TransicionNormalizada, estadoPantalla);
            
            parrafoElegirDificultad.Draw(TransicionNormalizada, estadoPantalla);
        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();

            EntradaHelper entrada = Game1.entrada;

            PlayerIndex player = Game1.profileManager.PlayerIndexMenu;
            // The else-if chain handles one action per frame, with down taking priority over up, B
            // and A.
            if (entrada.Abajo(player))
            {
                menu.BajaSeleccion();
            }
            else if (entrada.Arriba(player))
            {
                menu.SubeSeleccion();
            }

            else if (entrada.B(player))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                RetornaALaPantallaAnterior();
            }
            else if (entrada.A(player))
            {
                Menu.ReproduceSonido(Menu.Sonidos.A);
                HaPulsadoA();
            }
        }

        private void HaPulsadoA()
        {
            // The difficulty is found by equal string comparison against the displayed labels, so
            // each difficulty label must be distinct.
            string textoEntrada = textosMenu[menu.SeleccionMenu];
            GestorPartidaArcade gestorArcade = null;
            
            if (textoEntrada == Strings.dificultadMuyFacil) {gestorArcade = new GestorPartidaArcade(GestorPartidaArcade.PersonalidadAI.Dificultad.MuyFacil);}
            if (textoEntrada == Strings.dificultadFacil) {gestorArcade = new GestorPartidaArcade(GestorPartidaArcade.PersonalidadAI.Dificultad.Facil);}
            if (textoEntrada == Strings.dificultadNormal) {gestorArcade = new GestorPartidaArcade(GestorPartidaArcade.PersonalidadAI.Dificultad.Normal);}
            if (textoEntrada == Strings.dificultadDificil) {gestorArcade = new GestorPartidaArcade(GestorPartidaArcade.PersonalidadAI.Dificultad.Dificil);}
            if (textoEntrada == Strings.dificultadExtrema) {gestorArcade = new GestorPartidaArcade(GestorPartidaArcade.PersonalidadAI.Dificultad.Extremo);}

            switch (juegoArcade)
            {
                // Normal mode goes first to a selection screen and carries the configured manager.
                case Game1.juegosArcade.ModoNormal:             gestorPantallas.CambiaPantalla(new PantallaSeleccionJuegoNORMAL(Game1.profileManager.ProfileMenus.gamer, gestorPantallas, gestorArcade), this); break;
                case Game1.juegosArcade.ModoMix:
                    // Mix mode skips selection: it stops the music, builds the game screen first,
                    // and hands it to a versus presentation whose two textures both come from the
                    // manager's current character.
                    Game1.reproductorMusica.Stop();
                    PantallaJuegoArcadeMIX pantallaArcadeMix = new PantallaJuegoArcadeMIX(Game1.profileManager.ProfileMenus.gamer, gestorArcade, gestorPantallas);
                    gestorPantallas.CambiaPantalla(new PantallaPresentacionVersus(
                        gestorPantallas,
                        Game1.drawHelper.TexturaSegunPersonaje(gestorArcade.DatosPersonajeActual().personaje),
                        Game1.drawHelper.TexturaSegunPersonaje(gestorArcade.DatosPersonajeActual().personaje),
                        pantallaArcadeMix), this);
                    break;
                case Game1.juegosArcade.ModoChaos:              gestorPantallas.CambiaPantalla(new PantallaSeleccionJuegoKAOS(jugador, gestorPantallas, gestorArcade), this); break;
                case Game1.juegosArcade.ModoCustom:             gestorPantallas.CambiaPantalla(new PantallaSeleccionSingleCustom(gestorPantallas, gestorArcade), this); break; 
                // Modes not listed throw, with the mode's name appended to the message.
                default:                                        throw new Exception("juego no programado" + juegoArcade.ToString());
            }

        }

    }
}
