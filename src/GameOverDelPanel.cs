/*
 * Runs the game-over sequence of one piece panel. On its first update it stops the match, clears
 * the panel and plays the loss feedback. On every update it fades in the lose text and, for a
 * local player, a join prompt. Update drives the frame counter and both opacity fields that Draw
 * reads, so Draw only shows what the updates have faded in.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Pantallas;

#endregion

namespace Another_Puzzle_LIVE
{
    /// <summary>
    /// Clase encargada de dibujar e iniciar los efectos Game Over del panel.
    /// </summary>
    class GameOverDelPanel
    {
        #region Variables
        float opacidadParrafo;
        float opacidad;
        DrawHelper drawHelper;
        EntradaHelper entrada;
        PanelDePiezas panel;
        Another_Puzzle_LIVE.Juego.textosGrandes.textoLose textoLose;
        Random ran = new Random();
        /// <summary>
        /// Counts Update calls. Only the value 0 triggers the one-time teardown, and later calls
        /// just advance the fades.
        /// </summary>
        int fotogramasDesdeElPrincipio;
        private Parrafo pulsaA;
        #endregion

        public GameOverDelPanel(PanelDePiezas panel)
        {
            drawHelper = Game1.drawHelper;
            entrada = Game1.entrada;

            opacidad = 0f;
            this.panel = panel;
            fotogramasDesdeElPrincipio = 0;
            textoLose = new Another_Puzzle_LIVE.Juego.textosGrandes.textoLose();
            // The prompt is built at the same offset (144, 528) from the panel origin that Draw
            // passes again each frame.
            pulsaA = new Parrafo(Game1.fuenteCartelicos, new Vector2(panel.coordenadaGraficaDelPanel.X + 144, panel.coordenadaGraficaDelPanel.Y + 528),
                Menu.JustificacionTexto.Centro, new TransicionMenu());
            pulsaA.AñadeEntrada(Game1.fuenteCartelicos, Strings.pulsaAParaUnirte1, Color.Bisque);
        }

        public void Update()
        {
            // Each call adds 1/120, so both fades go from 0 to fully opaque after 120 updates and
            // then stay clamped at 1.
            opacidad = MathHelper.Clamp(opacidad + 1f / 120f, 0f, 1f);
            opacidadParrafo = MathHelper.Clamp(opacidadParrafo + 1f / 120f, 0f, 1f);
            switch (fotogramasDesdeElPrincipio)
            {
                case 0:
                    Game1.reproductorMusica.Stop();
                    panel.bloquesQueRecibireDeMiEnemigo = 0;
                    panel.tiempoDescuentoEscrolVertical = 0;
                    if (panel.tipoJugador == PanelDePiezas.TipoJugador.Local ||
                        panel.tipoJugador == PanelDePiezas.TipoJugador.NetworkLocal) 
                        Game1.vozRobot.ReproduceFrase(VozRobot.FrasesRobot.youLose);
                    panel.cercaniaALaMuerte = 0;
                    // Vibration uses a wider test than the voice line above: any player type
                    // except AI and remote network.
                    if (panel.tipoJugador != PanelDePiezas.TipoJugador.AI && panel.tipoJugador != PanelDePiezas.TipoJugador.NetworkRemoto)
                    {
                        Game1.entrada.Vibra(panel.playerIndex, 1f, 1f);
                    }
                    panel.AñadeTiempoJugadoAEstadisticas();
                    panel.sistemaDeSonido.ReproduceSonido(SistemaSonido.sonidos.gameOver);
                    panel.porcentageLibreDePanel = 100;
                    // Every cell is launched out while it still holds its piece and only then
                    // emptied, and the next row is cleared too, leaving the panel fully free.
                    for (int columna = 0; columna < panel.columnas; columna++)
                    {
                        for (int fila = 0; fila < panel.filas; fila++)
                        {
                            drawHelper.LanzaPiezaFueraDelPanel(columna, fila, panel);
                            panel.casillas[columna, fila].Vacia();
                        }
                    }
                    for (int columna = 0; columna < panel.columnas; columna++)
                    {
                        panel.nextCasillas[columna].Vacia();
                    }
                    break;
            }
            fotogramasDesdeElPrincipio++;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (panel.tipoJugador == PanelDePiezas.TipoJugador.Local)
            {
                // The caller's batch is ended so the paragraph can draw on its own, then reopened
                // with AlphaBlend, so the caller must have begun it and still ends it afterwards.
                spriteBatch.End();
                pulsaA.Draw(new Vector2(panel.coordenadaGraficaDelPanel.X + 144, panel.coordenadaGraficaDelPanel.Y + 528),
                    opacidadParrafo, Pantalla.EstadosPantalla.Activo);
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            }
            Vector2 centroDelSprite = drawHelper.centroDelPanel(panel);

            textoLose.Draw(spriteBatch, centroDelSprite, opacidad);
        }
    }
}
