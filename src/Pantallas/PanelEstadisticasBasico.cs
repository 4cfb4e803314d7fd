/*
 * Draws one player's statistics panel. It has a translucent frame over the given rectangle and a
 * framed picture near the top. Below them are two text columns, labels on the left and values
 * right-aligned on the right. The constructor fills both columns according to the statistic type.
 * Last-game panels show points and play time; total panels show the record, total time and games
 * won. Every panel shows chains and combos. Label and value entries interleave with blanks, so
 * each value sits one line below its label. Draw paints the frames and picture first, then the
 * columns inside a viewport set to the panel.
 */
using System;
using Another_Puzzle_LIVE.Pantallas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.Pantallas
{
    public class PanelEstadisticasBasico : Pantalla
    {
        private PantallaEstadisticasUnJugador.TipoEstadistica tipoEstadistica;
        private Texture2D texturaJugador;
        private Estadisticas estadisticas;
        private Rectangle dimensionesPanel;
        private SpriteBatch spriteBatch = Game1.spriteBatch;
        private DrawHelper drawHelper = Game1.drawHelper;
        private Parrafo parrafoIzquierda;
        private Parrafo parrafoDerecha;
        private MarcoTiles marco;
        public PanelEstadisticasBasico(PantallaEstadisticasUnJugador.TipoEstadistica tipoEstadistica, Texture2D texturaJugador, Estadisticas estadisticas,
            Rectangle dimensionesPanel, GestorPantallas gestorPantallas)
            : base(false, false, gestorPantallas)
        {
            this.texturaJugador = texturaJugador;
            this.estadisticas = estadisticas;
            this.dimensionesPanel = dimensionesPanel;
            this.tipoEstadistica = tipoEstadistica;
            marco = new MarcoTiles();
            marco.AñadeMarco(dimensionesPanel, new Color(Color.Black, 0.4f));
            // 100 by 100 frame centred horizontally, running from 25 to 125 below the panel top.
            // Its centre, 75 below the top, is where Draw places the picture.
            marco.AñadeMarco(new Rectangle(dimensionesPanel.X + dimensionesPanel.Width / 2 - 50, dimensionesPanel.Y + 75 - 50, 100, 100), new Color(Color.Black, 0.4f));
            SpriteFont fuenteCartelicos = Game1.fuenteCartelicos;
            Color colorTextoBlanco = Color.White;
            Color colorTextoCartelico = Color.Bisque;
            // Paragraph positions leave out the panel's X and Y, unlike the frames. Draw sets the
            // viewport to the panel rectangle before drawing them.
            parrafoIzquierda = new Parrafo(fuenteCartelicos, new Vector2(24, 192), Menu.JustificacionTexto.Izquierda, new TransicionMenu());
            // Right-justified 24 pixels in from the panel's right edge, mirroring the left
            // column's 24.
            parrafoDerecha = new Parrafo(fuenteCartelicos, new Vector2(dimensionesPanel.Width - 24, 192), Menu.JustificacionTexto.Derecha, new TransicionMenu());
            switch (tipoEstadistica)
            {
                case PantallaEstadisticasUnJugador.TipoEstadistica.ultimoJuego:
                    parrafoIzquierda.AñadeEntrada(fuenteCartelicos, Strings.puntos, colorTextoBlanco);
                    // The blank after each label keeps the left column one row ahead of the right.
                    // The right column starts each pair with a blank.
                    parrafoIzquierda.AñadeEntrada(fuenteCartelicos, "", Color.White);
                    parrafoIzquierda.AñadeEntrada(fuenteCartelicos, Strings.tiempo, colorTextoBlanco);
                    parrafoIzquierda.AñadeEntrada(fuenteCartelicos, "", Color.White);    
                    break;
                case PantallaEstadisticasUnJugador.TipoEstadistica.total:
                    parrafoIzquierda.AñadeEntrada(fuenteCartelicos, Strings.record, colorTextoBlanco);
                    parrafoIzquierda.AñadeEntrada(fuenteCartelicos, "", Color.White);
                    parrafoIzquierda.AñadeEntrada(fuenteCartelicos, Strings.tiempoTotal, colorTextoBlanco);
                    parrafoIzquierda.AñadeEntrada(fuenteCartelicos, "", Color.White);
                    break;
                default:
                    // Any statistic type other than ultimoJuego or total throws here, before the
                    // panel is usable.
                    throw new NotImplementedException();
            }
            parrafoIzquierda.AñadeEntrada(fuenteCartelicos, Strings.cadenas, colorTextoBlanco);
            parrafoIzquierda.AñadeEntrada(fuenteCartelicos, "", Color.White);
            parrafoIzquierda.AñadeEntrada(fuenteCartelicos, Strings.combos, colorTextoBlanco);
            parrafoIzquierda.AñadeEntrada(fuenteCartelicos, "", Color.White);
            switch (tipoEstadistica)
            {
                case PantallaEstadisticasUnJugador.TipoEstadistica.ultimoJuego:
                    parrafoDerecha.AñadeEntrada(fuenteCartelicos, "", colorTextoBlanco);
                    // The format groups thousands and always shows at least one digit. For
                    // example, 1234567 gives 1,234,567 with the current culture's separator, and 0
                    // gives 0.
                    parrafoDerecha.AñadeEntrada(fuenteCartelicos, estadisticas.puntos.ToString("###,###,##0"), colorTextoCartelico);
                    parrafoDerecha.AñadeEntrada(fuenteCartelicos, "", colorTextoBlanco);
                    // Minutes are unpadded and seconds are padded to two digits. For example, 125
                    // seconds gives 2:05.
                    parrafoDerecha.AñadeEntrada(fuenteCartelicos, estadisticas.ultimoSegundosJugados / 60 + ":" + (estadisticas.ultimoSegundosJugados % 60).ToString("00"), colorTextoCartelico);
                    break;
                case PantallaEstadisticasUnJugador.TipoEstadistica.total:
                    parrafoDerecha.AñadeEntrada(fuenteCartelicos, "", colorTextoBlanco);
                    parrafoDerecha.AñadeEntrada(fuenteCartelicos, estadisticas.record.ToString("###,###,##0"), colorTextoCartelico);
                    parrafoDerecha.AñadeEntrada(fuenteCartelicos, "", colorTextoBlanco);
                    // Hours, minutes and seconds, with minutes and seconds padded. For example,
                    // 3725 seconds gives 1:02:05.
                    parrafoDerecha.AñadeEntrada(fuenteCartelicos, estadisticas.totalSegundosJugado / 60 / 60 + ":" +
                        (estadisticas.totalSegundosJugado / 60 % 60).ToString("00") + ":" +
                        (estadisticas.totalSegundosJugado % 60).ToString("00"), colorTextoCartelico);
                    break;
                default:
                    throw new NotImplementedException();
            }
            parrafoDerecha.AñadeEntrada(fuenteCartelicos, "", colorTextoBlanco);
            parrafoDerecha.AñadeEntrada(fuenteCartelicos, estadisticas.TotalCadenas.ToString(), colorTextoCartelico);
            parrafoDerecha.AñadeEntrada(fuenteCartelicos, "", colorTextoBlanco);
            parrafoDerecha.AñadeEntrada(fuenteCartelicos, estadisticas.TotalCombos.ToString(), colorTextoCartelico);
            // This trailing blank lines the right column up for the extra total row. The games-won
            // label lands on the same row as this blank, and its value lands one row lower.
            parrafoDerecha.AñadeEntrada(fuenteCartelicos, "", colorTextoBlanco);
            // There is no default here, so ultimoJuego panels add nothing more.
            switch (tipoEstadistica)
            {
                case PantallaEstadisticasUnJugador.TipoEstadistica.total:
                    parrafoIzquierda.AñadeEntrada(fuenteCartelicos, Strings.juegosGanados, colorTextoBlanco);
                    // Shows the games won and games started joined by Strings.de.
                    parrafoDerecha.AñadeEntrada(fuenteCartelicos, estadisticas.juegosGanados + " " + Strings.de + " " + estadisticas.juegosEmpezados, colorTextoCartelico);
                    break;
            }
        }

        public override void Draw()
        {
			// Frames and picture share one batch, which is ended before the viewport changes for
			// the paragraphs.
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            marco.Draw(spriteBatch, TransicionNormalizada);
            Vector2 centroTextura = drawHelper.CentroDeTextura(texturaJugador);
            Vector2 escala;
            // The picture is fitted to 120 by 100. SmoothStep then scales it from zero by the
            // transition value, so it grows in and is full size at 1.
            escala = drawHelper.ajustaEscalaDeTextura(texturaJugador, 120, 100, true);
            escala = Vector2.SmoothStep(Vector2.Zero, escala, TransicionNormalizada);
            // The origin is the texture's centre, so scaling and placement are about the point 75
            // below the panel's top centre. Alpha also follows the transition.
            spriteBatch.Draw(texturaJugador, new Vector2(dimensionesPanel.X + dimensionesPanel.Width / 2, dimensionesPanel.Y + 75), null, new Color(Color.White, TransicionNormalizada), 0, centroTextura, escala, SpriteEffects.None, 0f);
            spriteBatch.End();
            drawHelper.CambiaTamañoViewport(dimensionesPanel.X, dimensionesPanel.Y, dimensionesPanel.Width, dimensionesPanel.Height);
            parrafoIzquierda.Draw(TransicionNormalizada, estadoPantalla);
            parrafoDerecha.Draw(TransicionNormalizada, estadoPantalla);
            // Restores the viewport after the paragraphs so later drawing is not confined to the
            // panel.
            drawHelper.RestauraTamañoViewport();
        }
    }
}
