/*
 * Draws one player's scoreboard: a score that counts up toward its target (or a fixed text
 * instead), the character portrait, and one slot that shows the incoming-block count, a countdown
 * timer, or the game-type and attack-type icons, in that priority. Update reads a PanelDePiezas
 * each frame to move the shown score forward, turn its countdown into seconds and copy the
 * incoming blocks. Draw receives position and opacity on every call and stores them. CreaFundido
 * freezes a copy of the current state, which Draw redraws on top with falling opacity until it
 * disappears, giving a fade-out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE
{
    public class Marcadores
    {

        Vector2 coordenadaGrafica;
        DrawHelper drawHelper = new DrawHelper();

        /// <summary>
        /// Opacity from 0 to 1 applied to every colour this board draws; for the fade copy it also
        /// decides when the copy is dropped.
        /// </summary>
        float visibilidadNormalizada;

        internal Justificacion justificacion;

        int puntos;

        /// <summary>
        /// Score currently on screen; UpdatePuntos moves it toward puntos a step per frame.
        /// </summary>
        int puntosImpresos;
        public string textoEnLugarDePuntos;

        int bloquesEntrantes;

        float segundosDescuento;
        bool tiempoEsVisible;

        public Game1.tiposDeJuego tipoDeJuego;
        public Game1.tiposDeAtaque tipoDeAtaque;

        public Texture2D texturaPersonaje;

        /// <summary>
        /// Frozen copy used for the fade-out; null when no fade is running.
        /// </summary>
        Marcadores marcadorFundido;

        public Vector2 CoordenadaGrafica { set { coordenadaGrafica = value; } }

        public enum Justificacion { Izquierda, Derecha }


        public Marcadores(Justificacion justificacion, Texture2D texturaPersonaje, Game1.tiposDeJuego tipoDeJuego, Game1.tiposDeAtaque tipoDeAtaque, int puntuacionInicial)
        {
            this.justificacion = justificacion;
            this.texturaPersonaje = texturaPersonaje;
            this.tipoDeAtaque = tipoDeAtaque;
            this.tipoDeJuego = tipoDeJuego;
            this.puntos = puntuacionInicial;
            this.puntosImpresos = puntuacionInicial;
        }

        /// <summary>
        /// Text-board constructor: starts at 0 points and shows textoMarcadores instead of a score,
        /// with the position given up front.
        /// </summary>
        public Marcadores(Vector2 coordenadaGrafica, Justificacion justificacion, Texture2D texturaPersonaje, Game1.tiposDeJuego tipoDeJuego, Game1.tiposDeAtaque tipoDeAtaque, string textoMarcadores)
        {
            this.coordenadaGrafica = coordenadaGrafica;
            this.justificacion = justificacion;
            this.texturaPersonaje = texturaPersonaje;
            this.tipoDeAtaque = tipoDeAtaque;
            this.tipoDeJuego = tipoDeJuego;
            this.puntos = 0;
            this.puntosImpresos = 0;
            this.textoEnLugarDePuntos = textoMarcadores;
        }

        /// <summary>
        /// Copies the display state but not marcadorFundido, so a copy never carries a fade of its
        /// own; it gets its own DrawHelper from the field initializer.
        /// </summary>
        public Marcadores(Marcadores otroMarcador)
        {
            this.coordenadaGrafica = otroMarcador.coordenadaGrafica;
            this.bloquesEntrantes = otroMarcador.bloquesEntrantes;
            this.justificacion = otroMarcador.justificacion;
            this.puntos = otroMarcador.puntos;
            this.puntosImpresos = otroMarcador.puntosImpresos;
            this.segundosDescuento = otroMarcador.segundosDescuento;
            this.textoEnLugarDePuntos = otroMarcador.textoEnLugarDePuntos;
            this.texturaPersonaje = otroMarcador.texturaPersonaje;
            this.tiempoEsVisible = otroMarcador.tiempoEsVisible;
            this.tipoDeAtaque = otroMarcador.tipoDeAtaque;
            this.tipoDeJuego = otroMarcador.tipoDeJuego;
            this.visibilidadNormalizada = otroMarcador.visibilidadNormalizada;
        }

        public void ActualizaPuntos(int puntos)
        {
            this.puntos = puntos;
        }

        public void Update(PanelDePiezas panel)
        {
            UpdatePuntos();
            UpdateSegundos(panel);
            // Taken as-is each frame; any value above 0 replaces the timer and the icons in Draw.
            this.bloquesEntrantes = panel.bloquesQueRecibireDeMiEnemigo;

        }
        void UpdatePuntos()
        {
            // The step is a thirtieth of the gap plus 1, so the count slows as it nears the target
            // and never overshoots: from 0 to 1000 the first step is 34, the next 33, and once the
            // gap is under 30 it moves by 1. If puntos drops below puntosImpresos, the shown value
            // stays where it is.
            int restante = puntos - puntosImpresos;
            int incremento = restante / 30 + 1;

            if (puntosImpresos < puntos)
            {
                puntosImpresos += incremento;
            }
        }
        void UpdateSegundos(PanelDePiezas panel)
        {
            // The panel's countdown is divided by 60, so 150 gives 2.5 seconds.
            segundosDescuento = panel.tiempoDescuentoEscrolVertical / 60f;

            // The timer appears once the value passes 2 and hides only when it reaches exactly 0;
            // in between it keeps its previous state. A countdown that starts at 2.5 stays visible
            // down to 0, while one that starts at 1.5 never shows.
            if (segundosDescuento > 2)
            {
                tiempoEsVisible = true;
            }
            else
            {
                if (segundosDescuento == 0)
                {
                    tiempoEsVisible = false;
                }
            }
        }
        public void Draw(Vector2 coordenadaGrafica, float visibilidadNormalizada)
        {
            this.coordenadaGrafica = coordenadaGrafica;
            this.visibilidadNormalizada = visibilidadNormalizada;

            SpriteBatch spriteBatch = Game1.spriteBatch;

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            {
                if (textoEnLugarDePuntos == null)
                    DrawPuntos();
                else
                    DrawTextoEnLugarDePuntos();

                DrawFotoDePersonaje(spriteBatch);  

                // Only one of these fills the slot: incoming blocks win over the timer, which wins
                // over the icons.
                if (this.bloquesEntrantes > 0)
                    DrawBloquesEntrantes();
                else if (tiempoEsVisible == true)
                    DrawCronometro();
                else
                {
                    DrawTipoJuego(spriteBatch);
                    DrawTipoAtaque(spriteBatch);
                }
            }
            spriteBatch.End();

            // The fade copy is handled after End because its Draw opens its own Begin/End pair,
            // and SpriteBatch batches cannot be nested. The second null check is needed because
            // the update may have just dropped the copy.
            if (marcadorFundido != null)
            {
                UpdateMarcadorFundido();
            }

            if (marcadorFundido != null)
            {
                marcadorFundido.Draw(marcadorFundido.coordenadaGrafica, marcadorFundido.visibilidadNormalizada);
            }

        }

        void DrawPuntos()
        {
            // Pads to at least seven digits with group separators, so 1234 becomes 0,001,234 with
            // the current culture's separator. The text is centred on X+176 by subtracting half
            // its measured width.
            string formato = "##0,000,000";

            drawHelper.imprimeTextoConSombra(Game1.fuenteCartelicos, puntosImpresos.ToString(formato),
                new Vector2(coordenadaGrafica.X + 176 - Game1.fuenteCartelicos.MeasureString(puntosImpresos.ToString(formato)).X / 2, coordenadaGrafica.Y + 100),
                new Color(Color.White, visibilidadNormalizada));
        }

        void DrawTextoEnLugarDePuntos()
        {
            
            Vector2 escala = Vector2.One;

            // Horizontal scale shrinks by a quarter until the text fits in 325 pixels: a 500-pixel
            // text goes to 375 and then 281.25, ending at scale 0.5625. Height is left unscaled,
            // and the offset below subtracts half the scaled width so the text stays centred on
            // X+176.
            while ((Game1.fuenteCartelicos.MeasureString(textoEnLugarDePuntos).X * escala.X) > 325)
            {
                escala.X *= 0.75f;
            }

            drawHelper.imprimeTextoConSombra(Game1.fuenteCartelicos, textoEnLugarDePuntos,
                new Vector2(coordenadaGrafica.X + 176 - Game1.fuenteCartelicos.MeasureString(textoEnLugarDePuntos).X / 2*escala.X, coordenadaGrafica.Y + 100),
                new Color(Color.White, visibilidadNormalizada), escala);
        }

        void DrawFotoDePersonaje(SpriteBatch spriteBatch)
        {
            // No entro si no hay foto de personaje
            if (texturaPersonaje == null)
                return;

            Vector2 escalaTextura = drawHelper.ajustaEscalaDeTextura(texturaPersonaje, 120, 100, true);
            Vector2 centroTextura = drawHelper.CentroDeTextura(texturaPersonaje);

            Vector2 coordenadaFoto = drawHelper.justificaCoordenada(this.justificacion, new Vector2(80, 56), this.coordenadaGrafica);

            spriteBatch.Draw(texturaPersonaje,
                coordenadaFoto,
                null,
                new Color(Color.White, visibilidadNormalizada), 0, centroTextura, escalaTextura, SpriteEffects.None, 0);
        }

        void DrawBloquesEntrantes()
        {
            // Both texts start from the same justified point, and on the right-hand board both
            // move 146 pixels left. The title uses the board's own Y plus 16 instead of the
            // justified Y. The count is padded to three digits, so 7 shows as 007.
            Vector2 coordenadaTitulo = drawHelper.justificaCoordenada(this.justificacion, new Vector2(170, 30), this.coordenadaGrafica);
            Vector2 coordenadaNumero = drawHelper.justificaCoordenada(this.justificacion, new Vector2(170, 30), this.coordenadaGrafica);

            if (justificacion == Justificacion.Derecha)
            {
                coordenadaTitulo.X -= 146;
                coordenadaNumero.X -= 146;
            }

            drawHelper.imprimeTextoConSombra(Game1.fuenteCartelicos, "INCOMING!", new Vector2(coordenadaTitulo.X + 10, coordenadaGrafica.Y + 16), new Color(255, 64, 64), 0.5f);
            drawHelper.imprimeTextoConSombra(Game1.fuenteCartelicos, this.bloquesEntrantes.ToString("000"), coordenadaNumero, new Color(255, 64, 64), 1.5f);
        }

        void DrawCronometro()
        {
            Vector2 coordenadaCronometro = drawHelper.justificaCoordenada(this.justificacion, new Vector2(162, 20), this.coordenadaGrafica);

            if (justificacion == Justificacion.Derecha)
            {
                coordenadaCronometro.X -= 146;
            }

            // Two integer digits and one decimal, so 3.5 seconds shows as 03.5.
            drawHelper.imprimeTextoConSombra(Game1.fuenteCartelicos, segundosDescuento.ToString("00.0"), coordenadaCronometro, new Color(new Color(64, 255, 64), visibilidadNormalizada) , 1.5f);
        }

        void DrawTipoJuego(SpriteBatch spriteBatch)
        {
            // Indexed by the enum's integer value, so the texture array must follow the order of
            // Game1.tiposDeJuego.
            Texture2D texturaImagenTipo = Game1.texturasTiposDeJuego[(int)tipoDeJuego];

            Vector2 escalaTextura = drawHelper.ajustaEscalaDeTextura(texturaImagenTipo, 120, 90,true);
            Vector2 centroTextura = drawHelper.CentroDeTextura(texturaImagenTipo);

            Vector2 coordenadaFoto = drawHelper.justificaCoordenada(this.justificacion, new Vector2(208, 55), this.coordenadaGrafica);

            spriteBatch.Draw(texturaImagenTipo,
                coordenadaFoto,
                null,
                new Color(Color.White, visibilidadNormalizada), 0, centroTextura, escalaTextura, SpriteEffects.None, 0);
        }

        void DrawTipoAtaque(SpriteBatch spriteBatch)
        {
            Vector2 coordenadaFoto = drawHelper.justificaCoordenada(this.justificacion, new Vector2(310, 55), this.coordenadaGrafica);
            // Shifted 24 pixels up and left from the justified point before the attack piece is
            // drawn.
            coordenadaFoto = Vector2.Subtract(coordenadaFoto, new Vector2(24, 24));

            drawHelper.DibujaPieza(coordenadaFoto, drawHelper.PiezaSegunAtaque(this.tipoDeAtaque),new Color(Color.White, visibilidadNormalizada));
        }

        public void CreaFundido()
        {
            // Replaces any fade already running with a snapshot of the current state.
            this.marcadorFundido = new Marcadores(this);
        }

        void UpdateMarcadorFundido()
        {
            if (marcadorFundido != null)
            {
                // Loses 0.125 opacity per Draw call of the owner. A copy taken at full opacity is
                // drawn seven more times, from 0.875 down to 0.125, and is dropped on the eighth
                // call.
                this.marcadorFundido.visibilidadNormalizada -= 0.125f;
                if (marcadorFundido.visibilidadNormalizada <= 0)
                    marcadorFundido = null;
            }
        }

    }
}
