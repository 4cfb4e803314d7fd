/*
 * Draws a vertical text menu with a highlighted selection and plays the menu sound cues. Entries
 * are stacked one font line apart from coordenadaOrigen. The justification sets each entry's draw
 * origin, so the anchor X is the text's left edge, centre or right edge. Each Draw call can move
 * the whole list to a new anchor. While the screen is transitioning in or out, the TransicionBase
 * rewrites the entries before they are drawn on top of the frames. SubeSeleccion and BajaSeleccion
 * move the selected index with wrap-around, and the static ReproduceSonido plays a cue for other
 * classes too.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework.Audio;
using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE
{
    public class Menu
    {
        /// <summary>
        /// One line of menu text plus the values passed to SpriteBatch.DrawString. Text and
        /// rotation are fixed at construction; colour, position, origin and scale can change, and
        /// ActualizaCoordenadaOrigen rewrites Posicion.
        /// </summary>
        public sealed class EntradaMenu
        {
            #region Miembros

            string texto;
            Color color;
            Vector2 posicion;
            Vector2 centro;
            float escala;
            float rotacion;

            #endregion

            #region Propiedades

            public string Texto
            {
                get { return texto; }
            }

            public Color Color
            {
                get { return color; }
                set { color = value; }
            }

            public Vector2 Posicion
            {
                get { return posicion; }
                set { posicion = value; }
            }

            public Vector2 Centro
            {
                get { return centro; }
                set { centro = value; }
            }

            public float Escala
            {
                get { return escala; }
                set { escala = value; }
            }

            public float Rotacion
            {
                get { return rotacion; }
            }

            #endregion

            #region Inicialización

            public EntradaMenu(string texto, Color color, Vector2 coordenada, Vector2 centro, float escala, float rotacion)
            {
                this.texto = texto;
                this.color = color;
                this.posicion = coordenada;
                this.centro = centro;
                this.escala = escala;
                this.rotacion = rotacion;
            }

            #endregion
        }

        /// <summary>
        /// Chooses which point of the measured text lands on the entry's X coordinate; AñadeEntrada
        /// turns it into the DrawString origin.
        /// </summary>
        public enum JustificacionTexto
        {
            Izquierda = 0,
            Derecha = 1,
            Centro = 2
        }
      
        #region Miembros
        /// <summary>
        /// Frames are drawn before any text in the same batch, so they sit underneath it.
        /// </summary>
        MarcoTiles marcos;
        /// <summary>
        /// Entry order is display order: an entry's index sets its line offset and is compared with
        /// seleccionMenu when drawing.
        /// </summary>
        protected List<EntradaMenu> listadoMenu;
        TransicionBase transicion;

        /// <summary>
        /// Index of the highlighted entry. The value -1, which Parrafo sets, matches no index, so
        /// every entry is drawn plain.
        /// </summary>
        int seleccionMenu;
        Vector2 coordenadaOrigen;
        JustificacionTexto justificacionMenu;

        protected SpriteFont fuente;
        #endregion

        #region Propiedades
        int VolumenFX
        {
            get { return Game1.profileManager.ProfileMenus.Estadisticas.volumenFX; }
        }
        public int SeleccionMenu
        {
            get { return seleccionMenu; }
            set { seleccionMenu = value; }
        }
        #endregion

        #region Inicialización

        /// <summary>
        /// Constructor del Menú
        /// </summary>
        public Menu(SpriteFont fuente, Vector2 coordenadaOrigen, JustificacionTexto justificacion, TransicionBase transicion)
        {
            this.fuente = fuente;
            listadoMenu = new List<EntradaMenu>();
            marcos = new MarcoTiles();
            this.coordenadaOrigen = coordenadaOrigen;
            this.justificacionMenu = justificacion;
            this.transicion = transicion;

            seleccionMenu = 0;
        }

        #endregion

        #region METODOS

        /// <summary>
        /// Places the new entry below the earlier ones. With origin (100, 200), LineSpacing 30 and
        /// two entries already present, the third goes to (100, 260). The spacing here comes from
        /// the font argument, while ActualizaCoordenadaOrigen and Draw use the menu's own font.
        /// </summary>
        public void AñadeEntrada(SpriteFont fuente, String texto, Color color) //This method will create a new EntradaMenu object 
        {
            //and add it to the list of MenuEntries.
            Vector2 posEntry = new Vector2(coordenadaOrigen.X, coordenadaOrigen.Y + (fuente.LineSpacing * listadoMenu.Count));
            Vector2 centroEntry = new Vector2();
            // In every case the origin Y is half the text height, so Posicion.Y is the line's
            // vertical middle. For right justification of text 80 pixels wide, the origin X is 80,
            // so the text ends at Posicion.X.
            switch (justificacionMenu)
            {
                case JustificacionTexto.Izquierda:
                    centroEntry = new Vector2(0, fuente.MeasureString(texto).Y / 2);
                    break;
                case JustificacionTexto.Centro:
                    centroEntry = new Vector2(fuente.MeasureString(texto).X / 2, fuente.MeasureString(texto).Y / 2);
                    break;
                case JustificacionTexto.Derecha:
                    centroEntry = new Vector2(fuente.MeasureString(texto).X, fuente.MeasureString(texto).Y / 2);
                    break;
            }
            EntradaMenu entrada = new EntradaMenu(texto,color, posEntry, centroEntry, 1f, 0f);
            listadoMenu.Add(entrada);
        }

        /// <summary>
        /// Moves the list to start at the new origin and re-spaces each entry by its index. Order
        /// and justification origins are kept.
        /// </summary>
        public void ActualizaCoordenadaOrigen(Vector2 nuevaCoordenada)
        {
            coordenadaOrigen = nuevaCoordenada;
            foreach (EntradaMenu entrada in listadoMenu)
            {
                entrada.Posicion = new Vector2(coordenadaOrigen.X, coordenadaOrigen.Y + (fuente.LineSpacing * listadoMenu.IndexOf(entrada)));
            }
        }

        public void AñadirMarco(Rectangle dimensiones, Color color)
        {
            marcos.AñadeMarco(dimensiones, color);
        }

        /// <summary>
        /// Plays the down cue, then steps one entry down, wrapping from the last entry to the
        /// first: with three entries, index 2 becomes 3 and then 0.
        /// </summary>
        public void BajaSeleccion()
        {
            ReproduceSonido(Sonidos.Abajo);
            seleccionMenu = seleccionMenu + 1;
            if (seleccionMenu == listadoMenu.Count)
            {
                seleccionMenu = 0;
            }
        }
        /// <summary>
        /// Mirror of BajaSeleccion: stepping above the first entry wraps to Count - 1.
        /// </summary>
        public void SubeSeleccion()
        {
            ReproduceSonido(Sonidos.Arriba);
            seleccionMenu = seleccionMenu - 1;
            if (seleccionMenu < 0)
            {
                seleccionMenu = listadoMenu.Count - 1;
            }
        }
        /// <summary>
        /// Re-anchors every entry on each call before drawing, so a moving panel carries the menu
        /// with it.
        /// </summary>
        public virtual void Draw(Vector2 coordenadaOrigen, float transicionNormalizada, Pantalla.EstadosPantalla estadoPantalla)
        {
            ActualizaCoordenadaOrigen(coordenadaOrigen);
            Draw(transicionNormalizada, estadoPantalla);
        }
        public virtual void Draw(float transicionNormalizada, Pantalla.EstadosPantalla estadoPantalla)
        {
            SpriteBatch spriteBatch = Game1.spriteBatch;
            DrawHelper drawHelper = Game1.drawHelper;
            // Drawing works on a copy, so the transition can return a changed list without
            // touching listadoMenu. Outside TransicionON and TransicionOFF the copy is drawn as
            // is.
            List<EntradaMenu> entradasVisibles = new List<EntradaMenu>(listadoMenu);
            // Radius of the glow ring around the selected entry: drawHelper.Pulsate(25f) shifted
            // down by 22.
            float extra = drawHelper.Pulsate(25f) - 22f;
            if (estadoPantalla == Pantalla.EstadosPantalla.TransicionON || estadoPantalla == Pantalla.EstadosPantalla.TransicionOFF)
            {
                entradasVisibles = transicion.AplicaTransicion(new List<EntradaMenu>(entradasVisibles), transicionNormalizada, estadoPantalla);
            }
            // Deferred sorting draws in call order, which is why the frames come first and each
            // shadow comes before its text.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            marcos.Draw(spriteBatch, transicionNormalizada);
            for (int i = 0; i < entradasVisibles.Count; i++)
            {
                EntradaMenu entradaMenu = entradasVisibles[i];

                if (i != seleccionMenu)
                {
                    // An unselected entry gets a black copy one pixel up and to the left as a
                    // shadow, with its own colour on top. Both use alpha equal to the transition
                    // progress.
                    spriteBatch.DrawString(fuente, entradaMenu.Texto, Vector2.Subtract(entradaMenu.Posicion, new Vector2(1, 1)), new Color(Color.Black, transicionNormalizada), entradaMenu.Rotacion, entradaMenu.Centro, entradaMenu.Escala, SpriteEffects.None, 0);
                    spriteBatch.DrawString(fuente, entradaMenu.Texto, entradaMenu.Posicion, new Color(entradaMenu.Color, transicionNormalizada), entradaMenu.Rotacion, entradaMenu.Centro, entradaMenu.Escala, SpriteEffects.None, 0);
                }
                else
                {
                    // The selected entry is drawn 30 times around a circle of radius extra, at
                    // angles 0 to 348 in 12-degree steps. Each copy is white weighted by at most
                    // 0.2 of the transition, forming a soft halo.
                    for (int j = 0; j < 360; j += 12)
                    {
                        float angulo = MathHelper.ToRadians(j);
                        spriteBatch.DrawString(fuente, entradaMenu.Texto, Vector2.Add(entradaMenu.Posicion, new Vector2((float)Math.Cos(angulo) * extra, (float)Math.Sin(angulo) * extra)), Color.Lerp(Color.TransparentWhite, Color.White, transicionNormalizada*.2f), entradaMenu.Rotacion, entradaMenu.Centro, entradaMenu.Escala, SpriteEffects.None, 0);
                    }

                    // The selected text uses the entry colour at half brightness, so (200, 100,
                    // 50) becomes (100, 50, 25). Its alpha is scaled by the transition.
                    spriteBatch.DrawString(fuente, entradaMenu.Texto, entradaMenu.Posicion, new Color((byte)(entradaMenu.Color.R / 2), (byte)(entradaMenu.Color.G / 2), (byte)(entradaMenu.Color.B / 2), (byte)(entradaMenu.Color.A * transicionNormalizada)), entradaMenu.Rotacion, entradaMenu.Centro, entradaMenu.Escala, SpriteEffects.None, 0);
                }
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Removes every entry but keeps the selection index, frames and origin.
        /// </summary>
        internal void BorraTodasLasEntradas()
        {
            listadoMenu.Clear();
        }
    
        #region Audio Acompañante
        public enum Sonidos
        {
            Arriba,
            Abajo,
            Izquierda,
            Derecha,
            A,
            B
        }
       
        /// <summary>
        /// Plays the sound's cue at the menu profile's FX volume, passed as the cue variable
        /// volumenInstancia. If the profile or its statistics are null, the volume stays at 100. A
        /// sound missing from the table plays nothing.
        /// </summary>
        public static void ReproduceSonido(Sonidos sonido)
        {
            Profile perfil = null;
            Estadisticas estadisticas = null;
            int filtroVolumenFX = 100;
            perfil = Game1.profileManager.ProfileMenus;
            
            if (perfil != null)
            {
                estadisticas = perfil.Estadisticas;
            }
            if (estadisticas != null)
            {
                filtroVolumenFX = estadisticas.volumenFX;
            }
            string sonidoAleatorio;
            if (DicSonidos().TryGetValue(sonido, out sonidoAleatorio))
            {
                Cue play = Game1.soundBank.GetCue(sonidoAleatorio);
                
                play.SetVariable("volumenInstancia", filtroVolumenFX);
                play.Play();
            }
        }
        /// <summary>
        /// Builds a new table on every call, mapping each Sonidos value to the sound bank cue name
        /// that GetCue looks up.
        /// </summary>
        private static Dictionary<Sonidos, string> DicSonidos()
        {
            Dictionary<Sonidos, string> lista = new Dictionary<Sonidos, string>();
            lista.Add(Sonidos.Arriba, "02pieza2");
            lista.Add(Sonidos.Abajo, "03pieza2");
            lista.Add(Sonidos.Izquierda, "04pieza2");
            lista.Add(Sonidos.Derecha, "05pieza2");
            lista.Add(Sonidos.A, "06pieza2");
            lista.Add(Sonidos.B, "01pieza2");
            return lista;

        }
        #endregion
        
        #endregion
    }
}
