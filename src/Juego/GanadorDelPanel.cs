/*
 * Plays the end of a round on the panel that won. The first Update clears the board: it stops the
 * music and zeroes the blocks still due from the enemy and the vertical scroll countdown. It also
 * plays the victory voice for local players, records the win and time played, sets the free share
 * to 100, turns each filled cell below row 0 into a particle and empties the grid and the next
 * row. Each Update advances the fireworks and raises both opacities. Draw expects an open
 * SpriteBatch, ends and reopens it around the fireworks, then draws WIN at the panel centre.
 */
using Another_Puzzle_LIVE.Juego.textosGrandes; 
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Juego.Sistemas;
using Another_Puzzle_LIVE.Juego;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Another_Puzzle_LIVE;

namespace Another_Puzzle_LIVE.Juego
{
    class GanadorDelPanel
    {
        DrawHelper drawHelper = new DrawHelper();
        PanelDePiezas panel;
        int fotogramasDesdeElPrincipio;
        textoWIN win;
        float opacidad;
        FuegosArtificiales fuegosArtificiales;
        Parrafo pulsaA;
        float opacidadParrafo;

        public GanadorDelPanel(PanelDePiezas panel) {

            fotogramasDesdeElPrincipio = 0;
            this.panel = panel;
            win = new textoWIN();
            // The rectangle is panel-sized and uses coordinates relative to the panel, because
            // Draw shrinks the viewport to the panel before drawing the fireworks.
            fuegosArtificiales = new FuegosArtificiales(new Rectangle(0, 0, 288, 576), 40);
            // 144 is half of the 288-pixel panel width, and 528 is one 48-pixel cell above its
            // 576-pixel bottom.
            pulsaA = new Parrafo(Game1.fuenteCartelicos, new Vector2(panel.coordenadaGraficaDelPanel.X + 144, panel.coordenadaGraficaDelPanel.Y + 528), Menu.JustificacionTexto.Centro, new TransicionMenu());
            pulsaA.AñadeEntrada(Game1.fuenteCartelicos, Strings.pulsaAParaUnirte1, Color.Bisque);
        }

        public void Update() {

            #region actualizar los fuegos artificiales
            fuegosArtificiales.Update();

            #endregion

            #region Modificar los fotogramas

            // Both fields start at 0 and reach 1 after 120 updates, two seconds at 60 updates a
            // second; after that the clamp holds them at 1.
            opacidad = MathHelper.Clamp((opacidad + 1f / 120f), 0f, 1f);
            opacidadParrafo = MathHelper.Clamp((opacidadParrafo + 1f / 120f), 0f, 1f);

            #endregion

            // Only case 0 exists, so the clearing runs on the first Update only; the counter keeps
            // rising afterwards.
            switch (fotogramasDesdeElPrincipio) {

                case 0:

                    Game1.reproductorMusica.Stop();

                    #region reinicia algunas variables de juego

                    panel.bloquesQueRecibireDeMiEnemigo = 0;
                    panel.tiempoDescuentoEscrolVertical = 0;

                    #endregion

                    // Only Local and NetworkLocal panels trigger the voice.
                    if (panel.tipoJugador == PanelDePiezas.TipoJugador.Local || panel.tipoJugador == PanelDePiezas.TipoJugador.NetworkLocal)
                        Game1.vozRobot.ReproduceFrase(VozRobot.FrasesRobot.youWon);

                    #region modificar los tiempos y estadísticas del panel

                    // Because this runs inside case 0, the win and the play time are counted once
                    // per GanadorDelPanel.
                    panel.estadisticas.AumentaJuegosGanados();
                    panel.AñadeTiempoJugadoAEstadisticas();

                    #endregion


                    panel.porcentageLibreDePanel = 100;

                    #region explosión de las piezas

                    for (int x = 0; x < panel.columnas; x++) {
                        for (int y = 0; y < panel.filas; y++) {

                            // Row 0 gets no particle, though its cells are still emptied below.
                            if (y > 0) {

                                #region datos para crear sistema de partículas

                                    // 24 is half of ANCHO_CASILLA, the cell centre. escrolVertical
                                    // is subtracted so the particle sits where the scrolled piece
                                    // was drawn: cell 2,3 with scroll 10 gives offsets 120 and
                                    // 158.
                                    Vector2 coordenadasCentro = new Vector2(panel.coordenadaGraficaDelPanel.X + Game1.ANCHO_CASILLA * x + 24,
                                    panel.coordenadaGraficaDelPanel.Y + Game1.ANCHO_CASILLA * y - panel.escrolVertical + 24);

                                    Vector2 coordenadasPart = drawHelper.ModificaCoordenadasPieza(coordenadasCentro, panel.casillas[x, y]);

                                    // Zero speed, acceleration and gravity keep each particle in
                                    // place for its 60 frames, showing the piece's own texture.
                                    float aceleracion = 0,
                                    velocidad = 0,
                                    angulo = 0,
                                    velocidadRotacion = 0,
                                    escala = 1;

                                    int tiempoDeVida = 60,
                                    rotacion = 0;
                                    Vector2 gravedad = new Vector2(0, 0);
                                #endregion
   
                                 //No hago nada si está vacía, claro
                            
                                if (panel.casillas[x,y].tipoPieza != Pieza.tiposDePieza.Vacio)
                                    panel.sistemaDeParticulas.creaParticulas(coordenadasPart, aceleracion,
                                            velocidad, angulo, tiempoDeVida,
                                    rotacion, velocidadRotacion, escala, gravedad, 
                                            drawHelper.TexturaSegunPieza(panel.casillas[x, y]), Color.White, false, false);


                                }

                            // The cell is emptied after the particle has read the piece's texture;
                            // reversing the order would hand TexturaSegunPieza an empty cell.
                            panel.casillas[x, y].Vacia();

                        
                        }

                    }

                    #endregion

                    #region estabecer proximas casillas en relleno final

                    // Empties the incoming row as well, so the cleared panel has no next pieces.
                    for (int x = 0; x < panel.columnas; x++) { panel.nextCasillas[x].Vacia(); }
                    
                    #endregion

                    break;
            }

            #region actualizar fotogramas
            fotogramasDesdeElPrincipio++;
            #endregion
        }

        public void Draw(SpriteBatch spriteBatch) {

            #region parrafo de unirse y fuegos artificiales, sólo para jugadores humanos
            if (panel.tipoJugador == PanelDePiezas.TipoJugador.Local || panel.tipoJugador == PanelDePiezas.TipoJugador.NetworkLocal) {
                // The caller's batch is ended first, so sprites already queued are drawn with the
                // full viewport before it shrinks to the panel.
                spriteBatch.End();
                drawHelper.CambiaTamañoViewport((int)panel.coordenadaGraficaDelPanel.X, (int)panel.coordenadaGraficaDelPanel.Y, 288, 576);
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                fuegosArtificiales.Draw(spriteBatch);

                spriteBatch.End();
                drawHelper.RestauraTamañoViewport();

                // NetworkLocal panels get the fireworks but not the join prompt.
                if (panel.tipoJugador == PanelDePiezas.TipoJugador.Local) 
                pulsaA.Draw(new Vector2(panel.coordenadaGraficaDelPanel.X + 144, panel.coordenadaGraficaDelPanel.Y + 528), opacidadParrafo, Pantalla.EstadosPantalla.Activo);

                // The batch is reopened so it is open on return, as it was on entry.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            }
            #endregion
            // WIN is drawn for every panel type.
            Vector2 centroPanel = drawHelper.centroDelPanel(panel);
            win.Draw(spriteBatch, centroPanel, opacidad);
        }
    }
}
