/*
 * Options menu for sound-effect volume, music volume and controller vibration, all stored in the
 * menu profile's statistics. Input from the menu player's controller is read once per frame: up
 * and down move the selection, A, right and left change the selected value, and B saves the
 * profile and returns to the previous screen. Every change goes through HaPulsadoAlgo, which edits
 * the profile and then rebuilds all the menu entries so their labels show the new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    class PantallaMenuOpciones: Another_Puzzle_LIVE.Pantallas.PantallaRetornable
    {
        Menu menu;

        /// <summary>
        /// Entry labels in menu order; positions 0, 1 and 2 must match the cases in HaPulsadoAlgo.
        /// </summary>
        List<string> textosMenu;

        public PantallaMenuOpciones(GestorPantallas gestorPantallas, Pantalla pantallaAnterior)
            : base(false,true,gestorPantallas, pantallaAnterior)
        {

            textosMenu = new List<string>();
            textosMenu.Add(Strings.volumenFX + ": " + Game1.profileManager.ProfileMenus.Estadisticas.volumenFX.ToString());
            textosMenu.Add(Strings.volumenMusica + ": " + Game1.profileManager.ProfileMenus.Estadisticas.volumenMusica.ToString());
            textosMenu.Add(Strings.vibracionDelMando + ": " + (Game1.profileManager.ProfileMenus.Estadisticas.vibracion ? Strings.vibracionSI : Strings.vibracionNO));

            // Centres the entries vertically on Y 520: with three entries and a line spacing of
            // 40, the first entry starts at 520 - 60 = 460.
            Vector2 posicion = new Vector2(175, 520 - (textosMenu.Count / 2.0f * Game1.fuenteCartelicos.LineSpacing));

            menu = new Menu(Game1.fuenteCartelicos, posicion, Menu.JustificacionTexto.Izquierda, new TransicionMenu());

            foreach (string cadena in this.textosMenu)
            {
                Color color = Color.Bisque;
                menu.AñadeEntrada(Game1.fuenteCartelicos, cadena, color);
            }

            // A translucent black band spans the full 1280-pixel width, starting half a line above
            // the first entry, one line tall per entry.
            menu.AñadirMarco(new Rectangle(0, (int)(posicion.Y - Game1.fuenteCartelicos.LineSpacing / 2), 1280, Game1.fuenteCartelicos.LineSpacing * textosMenu.Count),
                new Color(Color.Black, 0.4f));

        }

        public override void Draw()
        {
            base.Draw();

            DrawHelper drawHelper=Game1.drawHelper;

            drawHelper.DibujaFondoMulticolor(this.TransicionNormalizada);

            menu.Draw(TransicionNormalizada, estadoPantalla);
        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();

            EntradaHelper entrada = Game1.entrada;
            PlayerIndex index = Game1.profileManager.PlayerIndexMenu;

            // The checks run in a fixed order and each one returns, so only one action happens per
            // frame and movement wins over A, B, left and right.
            if (entrada.Abajo(index))
            {
                menu.BajaSeleccion();
                return;
            }

            if (entrada.Arriba(index))
            {
                menu.SubeSeleccion();
                return;
            }

            if (entrada.B(index))
            {
                Menu.ReproduceSonido(Menu.Sonidos.B);
                // The profile is saved before leaving so the changes persist; only B saves.
                Game1.profileManager.ProfileMenus.DoSaveGame();
                RetornaALaPantallaAnterior();
                return;
            }

            if (entrada.A(index))
            {
                this.HaPulsadoA();
                Menu.ReproduceSonido(Menu.Sonidos.A);
                return;
            }

            if (entrada.Izquierda(index))
            {
                this.HaPulsadoIzquierda();
                Menu.ReproduceSonido(Menu.Sonidos.Izquierda);
                return;
            }

            if (entrada.Derecha(index))
            {
                this.HaPulsadoDerecha();
                Menu.ReproduceSonido(Menu.Sonidos.Derecha);
                return;
            }
            
        }

        private void HaPulsadoA()
        {
            this.HaPulsadoAlgo(10);
        }

        private void HaPulsadoIzquierda()
        {
            this.HaPulsadoAlgo(-10);
        }

        private void HaPulsadoDerecha()
        {
            // Right does the same as A and raises the value by 10.
            HaPulsadoA();
        }

        private void HaPulsadoAlgo(int incremento)
        {
            int i = menu.SeleccionMenu;
            if (i == 0)
            {
                // Volumes move in steps of 10 and wrap around at the ends through LimitaVariable.
                Game1.profileManager.ProfileMenus.Estadisticas.volumenFX = this.LimitaVariable(Game1.profileManager.ProfileMenus.Estadisticas.volumenFX + incremento, 100, 0);
            }

            if (i == 1)
            {
                Game1.profileManager.ProfileMenus.Estadisticas.volumenMusica = this.LimitaVariable(Game1.profileManager.ProfileMenus.Estadisticas.volumenMusica + incremento, 100, 0);

                // When a music player exists, it re-reads the volume right away.
                if (Game1.reproductorMusica != null)
                {
                    Game1.reproductorMusica.ActualizaVolumen();
                }

            }
            if (i == 2)
            {
                // Vibration only toggles, whatever direction was pressed.
                Game1.profileManager.ProfileMenus.Estadisticas.vibracion = ! Game1.profileManager.ProfileMenus.Estadisticas.vibracion;
            }
            

            this.ActualizaTextos();        
        }

        private int LimitaVariable(int valor, int max, int min)
        {
            // Wraps instead of clamping: 0 - 10 = -10 becomes max (100), and 95 + 10 = 105 becomes
            // min (0).
            if (valor < 0)
            {
                valor = max;
            }
            else
                if (valor > max)
                {
                    valor = min;
                }
            
            return valor;
        }

        private void ActualizaTextos()
        {
            // The labels are rebuilt from the current profile values and the menu's entries are
            // replaced, so the text matches what was just set.
            textosMenu = new List<string>();
            textosMenu.Add(Strings.volumenFX + ": " + Game1.profileManager.ProfileMenus.Estadisticas.volumenFX.ToString());
            textosMenu.Add(Strings.volumenMusica + ": " + Game1.profileManager.ProfileMenus.Estadisticas.volumenMusica.ToString());
            textosMenu.Add(Strings.vibracionDelMando + ": " + (Game1.profileManager.ProfileMenus.Estadisticas.vibracion ? Strings.vibracionSI : Strings.vibracionNO));

            menu.BorraTodasLasEntradas();

            foreach (string cadena in this.textosMenu)
            {
                Color color = Color.Bisque;
                menu.AñadeEntrada(Game1.fuenteCartelicos, cadena, color);
            }


        }
    }
}
