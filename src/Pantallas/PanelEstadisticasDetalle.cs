/*
 * Shows a detailed statistics box: a framed rectangle listing chain and combo counts as two
 * parallel paragraphs, with labels on the left and right-aligned quantities on the right. The
 * constructor adds rows to both paragraphs in lockstep, so row i of one lines up with row i of the
 * other. When the rows are taller than the box, Draw scrolls both paragraphs up and down by half a
 * pixel per call. It draws them with the viewport resized to the box, then restores it.
 */
using Another_Puzzle_LIVE;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Another_Puzzle_LIVE.Pantallas
{

    public class PanelEstadisticasDetalle : Pantallas.Pantalla
    {
        #region Instanciacion de variables

        Estadisticas estadisticas;
        Rectangle dimensionesPanel;
        Parrafo parrafoIzquierda;
        Parrafo parrafoDerecha;
        Vector2 origenParrafoIzquierda;
        Vector2 origenParrafoDerecha;
        SpriteBatch spriteBatch = Game1.spriteBatch;
        DrawHelper drawHelper = Game1.drawHelper;

        MarcoTiles marco;
        /// <summary>
        /// Current upward scroll in pixels, shared by both paragraphs. It moves between 0 and the
        /// overflow height.
        /// </summary>
        float desfaseParrafos;
        /// <summary>
        /// Scroll step per Draw, either +0.5 or -0.5. It starts at 0 and is set by the first Draw
        /// that needs scrolling.
        /// </summary>
        float incrementoParrafo;
        #endregion

        #region Constructor
        public PanelEstadisticasDetalle(Estadisticas estadisticas, Rectangle dimensionesPanel, GestorPantallas gestorPantallas) 
            : base(false, false, gestorPantallas)
        {
            this.estadisticas = estadisticas;
            this.dimensionesPanel = dimensionesPanel;
            marco = new MarcoTiles();
            marco.AñadeMarco(dimensionesPanel, new Color(Color.Black, 0.4f));
            SpriteFont fuente = Game1.fuenteCartelicos;
            Color colorTexto = Color.White;
            Color colorCantidad = Color.Bisque;

            // Left text starts 24 pixels from x 0, and right text ends 24 pixels before Width.
            // Neither origin is offset by dimensionesPanel.X or Y.
            origenParrafoIzquierda = new Vector2(24, 0);
            origenParrafoDerecha = new Vector2(dimensionesPanel.Width - 24, 0);

            parrafoIzquierda = new Parrafo(fuente, origenParrafoIzquierda, Menu.JustificacionTexto.Izquierda, new TransicionMenu());
            parrafoDerecha = new Parrafo(fuente, origenParrafoDerecha, Menu.JustificacionTexto.Derecha, new TransicionMenu());

            // Every left AñadeEntrada is paired with a right one, blanks included, so both
            // paragraphs keep the same row count. Two blank rows open the list.
            parrafoIzquierda.AñadeEntrada(fuente, "", Color.White);
            parrafoDerecha.AñadeEntrada(fuente, "", Color.White);
            parrafoIzquierda.AñadeEntrada(fuente, "", Color.White);
            parrafoDerecha.AñadeEntrada(fuente, "", Color.White);

            //cadenas
            if (estadisticas.cantidadesCadenas.Count > 0)
            {
                parrafoIzquierda.AñadeEntrada(fuente, Strings.cadenas, Color.LightSalmon);
                parrafoDerecha.AñadeEntrada(fuente, "", colorCantidad);
                foreach (Estadisticas.TablaCantidades tabla in estadisticas.cantidadesCadenas)
                {
                    // Chain rows are prefixed with X, so a tipo of 3 shows as X3.
                    parrafoIzquierda.AñadeEntrada(fuente, "X" + tabla.tipo.ToString(), colorTexto);
                    parrafoDerecha.AñadeEntrada(fuente, tabla.cantidad.ToString(), colorCantidad);
                }
            }
            else
            {
                // With no chains, a single header row says so, still paired with a blank right
                // row.
                parrafoIzquierda.AñadeEntrada(fuente, Strings.sinCadenas, Color.LightSalmon);
                parrafoDerecha.AñadeEntrada(fuente, "", colorCantidad);
            }

            parrafoIzquierda.AñadeEntrada(fuente, "", colorTexto);
            parrafoDerecha.AñadeEntrada(fuente, "", colorCantidad);

            //Combos
            if (estadisticas.cantidadesCombos.Count > 0)
            {
                parrafoIzquierda.AñadeEntrada(fuente, Strings.combos, Color.LightBlue);
                parrafoDerecha.AñadeEntrada(fuente, "", colorCantidad);
                foreach (Estadisticas.TablaCantidades tabla in estadisticas.cantidadesCombos)
                {
                    parrafoIzquierda.AñadeEntrada(fuente, tabla.tipo.ToString(), colorTexto);
                    parrafoDerecha.AñadeEntrada(fuente, tabla.cantidad.ToString(), colorCantidad);
                }
            }
            else
            {
                parrafoIzquierda.AñadeEntrada(fuente, Strings.sinCombos, Color.LightBlue);
                parrafoDerecha.AñadeEntrada(fuente, "", colorCantidad);
            }

            // Two rows holding a single space pad the end of both paragraphs.
            parrafoIzquierda.AñadeEntrada(fuente, " ", Color.White);
            parrafoDerecha.AñadeEntrada(fuente, " ", Color.White);
            parrafoIzquierda.AñadeEntrada(fuente, " ", Color.White);
            parrafoDerecha.AñadeEntrada(fuente, " ", Color.White);
        }
        #endregion

        #region Actualizaciones
        public override void Update()
        {
            base.Update();
        }
        #endregion

        #region Draw
        public override void Draw()
        {
            // Scrolls only when the content is taller than the panel. The height is taken from the
            // right paragraph, which has the same row count as the left.
            if (parrafoDerecha.AlturaDelParrafo() > dimensionesPanel.Height)
            {
                // Ping-pong scroll: reaching the overflow switches the step to -0.5 and reaching 0
                // switches it to +0.5. With 500 pixels of rows in a 400-high panel, the offset
                // runs 0..100 and takes 200 Draws each way.
                if (desfaseParrafos >= parrafoDerecha.AlturaDelParrafo() - dimensionesPanel.Height)
                {
                    incrementoParrafo = -0.5f;
                }
                else
                    if (desfaseParrafos <= 0)
                    {
                        incrementoParrafo = +0.5f;
                    }

                desfaseParrafos += incrementoParrafo;


                // Both origins shift by the same offset so the rows stay aligned.
                parrafoDerecha.ActualizaCoordenadaOrigen(new Vector2(origenParrafoDerecha.X, origenParrafoDerecha.Y - desfaseParrafos));
                parrafoIzquierda.ActualizaCoordenadaOrigen(new Vector2(origenParrafoIzquierda.X, origenParrafoIzquierda.Y - desfaseParrafos));
            }

            // The frame is drawn in its own Begin/End, using dimensionesPanel as given, before the
            // viewport changes.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            marco.Draw(spriteBatch, TransicionNormalizada);
            spriteBatch.End();

            // The paragraphs are drawn with the viewport set to the panel rectangle, and the
            // viewport is restored immediately after.
            drawHelper.CambiaTamañoViewport(
                dimensionesPanel.X,
                dimensionesPanel.Y,
                dimensionesPanel.Width,
                dimensionesPanel.Height);

            parrafoIzquierda.Draw(TransicionNormalizada, estadoPantalla);
            parrafoDerecha.Draw(TransicionNormalizada, estadoPantalla);

            drawHelper.RestauraTamañoViewport();
        }
        #endregion
    }
}
