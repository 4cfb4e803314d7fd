/*
 * Draws the puzzle game's menu backgrounds, logo, board pieces, text and particle effects, and
 * maps piece, attack, cursor, character and game-mode values to textures, colours and strings.
 * Update must run once per frame because it advances the fields that the background and pulse
 * methods read: a cosine counter, three colour channels each drifting toward a random target, and
 * a vertical scroll offset into the background texture. The background, panel-danger and logo
 * methods open and close their own SpriteBatch.Begin/End on the shared Game1.spriteBatch. The
 * piece, blur and shadowed-text methods call Draw directly and so need a batch the caller has
 * already begun. CambiaTamañoViewport and RestauraTamañoViewport share oldViewport and must be
 * called as a pair. CreaFundido captures the back buffer into a new texture and hands it to a fade
 * screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Another_Puzzle_LIVE
{
    public class DrawHelper {
        //rectángulo de destino para el fondo de menú
            Rectangle destino = new Rectangle(0, 0, 1280, 720);

            /// <summary>
            /// Phase fed to Math.Cos by Pulsate; Update adds 0.1 per frame, so one full pulse cycle
            /// takes 2π/0.1 ≈ 63 frames.
            /// </summary>
            float contadorPulsate = 0;

            /// <summary>
            /// Scales valor by 1 + 0.05·cos(phase), so the result swings within ±5% of the input;
            /// for valor 100 it moves between 95 and 105 as Update advances the phase.
            /// </summary>
            public float Pulsate(float valor) {
                return valor + valor *0.05f* (float)Math.Cos(contadorPulsate);
            }


            /// <summary>
            /// Current vertical scroll into the background texture, kept in 0..179 by Update and
            /// copied into origen.Y.
            /// </summary>
            int origenImagen = 0;
            /// <summary>
            /// Source rectangle 8 px wide and 90 px tall cut from the background texture; only its
            /// Y changes, so stretching it over a large destination turns a thin moving strip into
            /// a full-screen gradient.
            /// </summary>
            Rectangle origen = new Rectangle(0,0,8,90);

            //variables de modificación de color
            System.Random ran = new Random();
            /// <summary>
            /// Current tint channels; each moves one step per Update toward the matching target in
            /// rt, gt or bt.
            /// </summary>
            byte r = 0; byte g = 0; byte b = 0;
            /// <summary>
            /// Target values for r, g and b; a new random target is picked only once the channel
            /// has reached the old one.
            /// </summary>
            byte rt = 0; byte gt = 0; byte bt = 0;

            /// <summary>
            /// Call once per frame before drawing the backgrounds, since the pulse phase, the tint
            /// and the scroll offset only change here.
            /// </summary>
            public void Update() {
                //doy velocidad a los calculos trigonometricos
                contadorPulsate += 0.1f;

                //creamos efecto de color en r
                if (r == rt) {
                    // Random.Next(255) returns 0..254, so a target never reaches 255; after a new
                    // target is picked the channel stays put for this frame and starts walking
                    // next Update.
                    rt = (byte)ran.Next(255);
                } else if (r > rt) {
                    // Stepping by one per frame means a full sweep, for example from 0 to 254,
                    // takes 254 frames, which keeps the colour change gradual.
                    r--;
                } else { r++; }

                //creamso efecto de color en g
                if (g == gt) {
                    // Same drift rule as red; each channel picks its targets independently, so the
                    // three rarely arrive together and the mix keeps shifting.
                    gt = (byte)ran.Next(255);
                } else if (g > gt) {
                    // Steps green one unit toward its target.
                    g--;
                } else { g++; }

                //creamso efecto de color en b
                if (b == bt) {
                    // Same drift rule for blue.
                    bt = (byte)ran.Next(255);
                } else if (b > bt) {
                    // Steps blue one unit toward its target.
                    b--;
                } else { b++; }

                //actualizamos el recorte
                origenImagen += 2; //cada frame bajamos 2 pixels
                // Wraps the scroll once it reaches 180; for example 178 + 2 = 180 becomes 0, so
                // the offset cycles every 90 frames.
                if (origenImagen >= 180) {
                    // Subtracting rather than assigning 0 keeps any overshoot, though with steps
                    // of 2 from 0 the value lands exactly on 180.
                    origenImagen -= 180;
                }

                // Rectangle is a struct, so the field itself must be written back for the draw
                // calls to see the new offset.
                origen.Y = origenImagen; //y actualizo el origen del recorte.
            }

            /// <summary>
            /// transicionNormalizada is expected in 0..1: it sets the tinted strip's alpha (0..255)
            /// and the dark overlay's alpha at three quarters of that, so at 1 the strip is opaque
            /// under a 0.75 dark veil and at 0 both vanish.
            /// </summary>
            public void DibujaFondoMulticolor(float transicionNormalizada) {

                // Begin/End are called here, so this must run outside any batch the caller has
                // open.
                SpriteBatch spriteBatch = Game1.spriteBatch; //necesario por código

                // Alpha blending is needed so the transition alpha and the translucent overlay
                // fade over whatever was drawn before.
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // Stretches the 8x90 scrolling source over 1280x720 using the current drifting
                // tint.
                spriteBatch.Draw(Game1.texturaFondoMenuPrincipal, destino, origen, new Color(r, g, b, (byte)(transicionNormalizada*255)));
                // Darkening layer drawn on top at its own size from the top-left corner.
                spriteBatch.Draw(Game1.fondoNegroTransparente, Vector2.Zero, new Color(Color.White, transicionNormalizada * 0.75f));
                spriteBatch.End();

            }

            /// <summary>
            /// Same as the other overload but with a caller-chosen target rectangle and blend mode;
            /// the dark overlay is still drawn from the screen origin at its own size, not inside
            /// destino.
            /// </summary>
            public void DibujaFondoMulticolor(float transicionNormalizada, Rectangle destino, SpriteBlendMode spriteBlendMode) {

                // Shared batch; Begin/End below mean no batch may already be open.
                SpriteBatch spriteBatch = Game1.spriteBatch; //necesario por código

                // The blend mode comes from the caller here instead of being fixed to alpha
                // blending.
                spriteBatch.Begin(spriteBlendMode);
                // The parameter destino hides the 1280x720 field, so the strip is stretched only
                // over the caller's rectangle.
                spriteBatch.Draw(Game1.texturaFondoMenuPrincipal, destino, origen, new Color(r, g, b, (byte)(transicionNormalizada * 255)));
                // Overlay alpha follows the same 0.75 factor as the first overload.
                spriteBatch.Draw(Game1.fondoNegroTransparente, Vector2.Zero, new Color(Color.White, transicionNormalizada * 0.75f));
                spriteBatch.End();

            }

            /// <summary>
            /// Paints the scrolling background strip over a panel area tinted pure red, with alpha
            /// growing with cercaniaALaMuerteNormalizada so the panel reddens as the danger value
            /// approaches 1.
            /// </summary>
            public void DibujaFondoDeMuerteEnElPanel(Rectangle dimensiones, float cercaniaALaMuerteNormalizada) {
                // Clamping first keeps the alpha byte cast within 0..255: an input of 1.4 becomes
                // 1 and gives alpha 255.
                cercaniaALaMuerteNormalizada = MathHelper.Clamp(cercaniaALaMuerteNormalizada, 0, 1);


                // Opens its own alpha-blended batch, so it must not be called inside another
                // Begin/End.
                SpriteBatch spriteBatch = Game1.spriteBatch;
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // Works on a copy so the shared origen used by the menu backgrounds keeps its own
                // speed.
                Rectangle nuevoOrigen = origen;
                // Multiplying the shared offset by 5 and wrapping at 180 makes this strip scroll
                // five times faster; for example origen.Y 40 gives 200 % 180 = 20.
                nuevoOrigen.Y *= 5;nuevoOrigen.Y %= 180; //aumentamos la velocidad de desplazamiento

                // Only the alpha varies here; the RGB is fixed to red regardless of the drifting
                // r, g and b fields.
                spriteBatch.Draw(Game1.texturaFondoMenuPrincipal, dimensiones, nuevoOrigen, new Color(255, 0, 0, (int)(byte)(cercaniaALaMuerteNormalizada * 255)));
                
                
                // Closing the batch here lets callers switch viewports or batches right after.
                spriteBatch.End();
            }

            /// <summary>
            /// Draws the presentation logo centred on point (640, 250) at natural size; opacidad
            /// 0..1 maps to alpha 0..255.
            /// </summary>
            public void DibujaLogo(float opacidad) {
                // Begin/End below mean this must run outside an open batch.
                SpriteBatch spriteBatch = Game1.spriteBatch; //necesario por código

                // Colour stays white so the texture keeps its own colours and only its opacity
                // changes.
                Color color = new Color(255, 255, 255,(int)(byte)(opacidad*255));
                // Using the texture centre as origin makes (640, 250) the logo's centre rather
                // than its top-left corner; 640 is half the 1280-wide screen.
                Vector2 origen = CentroDeTextura(Game1.texturaLogoPresentacion);

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // Rotation 0 and scale 1 leave the logo unrotated at native size.
                spriteBatch.Draw(Game1.texturaLogoPresentacion, new Vector2(640, 250), null, color, 0, origen, 1, SpriteEffects.None, 0);
                spriteBatch.End();
            }

            /// <summary>
            /// Same as the one-argument overload but with a uniform scale applied around the logo's
            /// centre, so it grows or shrinks in place.
            /// </summary>
            public void DibujaLogo(float opacidad, float escala) {
                SpriteBatch spriteBatch = Game1.spriteBatch; //necesario por código

                // Opacity 0..1 becomes alpha 0..255.
                Color color = new Color(255, 255, 255, (int)(byte)(opacidad * 255));
                // Centre origin keeps the scaling anchored at the logo's middle.
                Vector2 origen = CentroDeTextura(Game1.texturaLogoPresentacion);

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // Position stays (640, 250) while escala resizes the logo about its centre.
                spriteBatch.Draw(Game1.texturaLogoPresentacion, new Vector2(640, 250), null, color, 0, origen, escala, SpriteEffects.None, 0);
                spriteBatch.End();
            }

            /// <summary>
            /// Full variant: caller picks opacity, scale and the point where the logo's centre
            /// lands.
            /// </summary>
            public void DibujaLogo(float opacidad, float escala, Vector2 posicion) {
                SpriteBatch spriteBatch = Game1.spriteBatch; //necesario por código

                // White tint preserves the texture colours; only alpha changes.
                Color color = new Color(255, 255, 255, (int)(byte)(opacidad * 255));
                // posicion refers to the logo centre because the origin is the texture centre.
                Vector2 origen = CentroDeTextura(Game1.texturaLogoPresentacion);

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
                // Same draw as the other overloads, with the caller's position.
                spriteBatch.Draw(Game1.texturaLogoPresentacion, posicion, null, color, 0, origen, escala, SpriteEffects.None, 0);
                spriteBatch.End();
            }


            /// <summary>
            /// Viewport in place before the last CambiaTamañoViewport; RestauraTamañoViewport puts
            /// it back. Only one level is stored, so two changes in a row without a restore lose
            /// the first original viewport.
            /// </summary>
            Viewport oldViewport; //LIVE

            /// <summary>
            /// Restricts drawing to a sub-rectangle of the 1280x720 screen and saves the previous
            /// viewport for RestauraTamañoViewport.
            /// </summary>
            public void CambiaTamañoViewport(int origenX, int origenY, int ancho, int alto) {

                // Each value is clamped into the screen range, so an X of -50 becomes 0 and a
                // width of 2000 becomes 1280.
                origenX = MathHelper.Clamp(origenX, 0, 1280); //normalizamos parámetros
                origenY = MathHelper.Clamp(origenY, 0, 720);
                ancho = MathHelper.Clamp(ancho, 0, 1280);
                alto = MathHelper.Clamp(alto, 0, 720);


                // Changes apply to the device's live viewport, so every later draw is clipped
                // until the restore call.
                GraphicsDevice graphicsDevice = Game1.graphicsDevManager.GraphicsDevice;
                // Built from scratch, so only X, Y, Width and Height are set below and the other
                // fields keep their defaults.
                Viewport viewport = new Viewport();


                if (origenX < 0) { ancho += origenX; origenX = 0; }
                if (origenY < 0) { alto += origenY; origenY = 0; }


                viewport.X = origenX;
                viewport.Y = origenY;
                viewport.Width = ancho;
                viewport.Height = alto;

                // The old viewport must be saved before the assignment below, otherwise the
                // restore would reinstate the new one.
                oldViewport = graphicsDevice.Viewport;
                // From here on, drawing happens inside the smaller viewport.
                graphicsDevice.Viewport = viewport;

            }

            /// <summary>
            /// Puts back the viewport saved by the last CambiaTamañoViewport; calling it without a
            /// prior change assigns whatever oldViewport holds, its default value at first.
            /// </summary>
            public void RestauraTamañoViewport() {
                GraphicsDevice graphicsDevice = Game1.graphicsDevManager.GraphicsDevice;
                // Restores the device viewport from the single saved copy.
                graphicsDevice.Viewport = oldViewport;

            }



            /// <summary>
            /// Copies the current back buffer into a new texture the same size and format as the
            /// back buffer, so it captures whatever has been drawn so far this frame.
            /// </summary>
            Texture2D CapturaPantalla() {

                // Get a reference to the graphics device.
                GraphicsDevice graphicsDevice = Game1.graphicsDevManager.GraphicsDevice;

                // With XNA 3.0, you need to resolve the device before 
                // accessing the backbuffer color data.
                PresentationParameters pp = graphicsDevice.PresentationParameters;
                // A new resolve texture is created on every call with one mip level; the caller
                // receives it and becomes its owner.
                ResolveTexture2D screen = new ResolveTexture2D(graphicsDevice,
                    pp.BackBufferWidth, pp.BackBufferHeight, 1,
                    pp.BackBufferFormat);
                // Copies the back buffer contents into screen, making the pixels readable as an
                // ordinary texture.
                graphicsDevice.ResolveBackBuffer(screen);

                // Return the screenshot.
                return screen;
            }

            /// <summary>
            /// Freezes the current screen image and pushes a PantallaFundido built from it onto the
            /// screen manager, running over the given number of frames.
            /// </summary>
            public void CreaFundido(GestorPantallas gestorPantallas, int fotogramas) {
                // Capture has to happen before the new screen is added, so the frozen image shows
                // what was visible until now.
                Texture2D fondoFundido = CapturaPantalla();
                // The captured texture is handed to the fade screen together with the frame count.
                PantallaFundido pantallaFundido = new PantallaFundido(gestorPantallas, fondoFundido, fotogramas);
                // Adds the fade screen to the manager's screens.
                gestorPantallas.AñadePantalla(pantallaFundido);
            }

            /// <summary>
            /// Same as the other overload, but also passes a rectangle so the fade screen receives
            /// an area along with the captured image.
            /// </summary>
            public void CreaFundido(GestorPantallas gestorPantallas, int fotogramas, Rectangle rectangulo) {
                //asociamos la textura a un panel
                Texture2D texturaDeFondo = CapturaPantalla();
                // Passes the screenshot, frame count and target rectangle to the fade screen.
                PantallaFundido pantallaFundido = new PantallaFundido(gestorPantallas, texturaDeFondo, fotogramas, rectangulo);
                // Adds the fade screen to the manager's screens.
                gestorPantallas.AñadePantalla(pantallaFundido);
            }

            /// <summary>
            /// Maps a piece type straight to its texture without looking at the grey state; the
            /// colour arrays share one order: index 0 green, 1 red, 2 blue, 3 yellow, 4 cyan, 5
            /// pink.
            /// </summary>
            Texture2D TexturaSegunPiezaHelper(Pieza.tiposDePieza tipoPieza) {
                // Each case returns directly, so only types without a case fall through to the
                // exception below.
                switch (tipoPieza) {
                    case Pieza.tiposDePieza.Verde:
                        // Plain colour pieces read texturaPiezas by the shared colour index.
                        return Game1.texturaPiezas[0];
                    case Pieza.tiposDePieza.Roja:
                        return Game1.texturaPiezas[1];
                    case Pieza.tiposDePieza.Azul:
                        return Game1.texturaPiezas[2];
                    case Pieza.tiposDePieza.Amarilla:
                        return Game1.texturaPiezas[3];
                    case Pieza.tiposDePieza.Cian:
                        return Game1.texturaPiezas[4];
                    case Pieza.tiposDePieza.Rosa:
                        return Game1.texturaPiezas[5];
                    case Pieza.tiposDePieza.RocaNormal:
                        // Normal rock has a single texture, not an array entry.
                        return Game1.texturaPiezaRoca;
                    case Pieza.tiposDePieza.VerdeEncapsulada:
                        // Encapsulated pieces read texturaPiezasEncapsuladas by the same colour
                        // index.
                        return Game1.texturaPiezasEncapsuladas[0];
                    case Pieza.tiposDePieza.RojaEncapsulada:
                        return Game1.texturaPiezasEncapsuladas[1];
                    case Pieza.tiposDePieza.AzulEncapsulada:
                        return Game1.texturaPiezasEncapsuladas[2];
                    case Pieza.tiposDePieza.AmarillaEncapsulada:
                        return Game1.texturaPiezasEncapsuladas[3];
                    case Pieza.tiposDePieza.CianEncapsulada:
                        return Game1.texturaPiezasEncapsuladas[4];
                    case Pieza.tiposDePieza.RosaEncapsulada:
                        return Game1.texturaPiezasEncapsuladas[5];
                    case Pieza.tiposDePieza.VerdeTemporizada:
                        // Timed pieces read texturaPiezasTemporizadas by the same colour index.
                        return Game1.texturaPiezasTemporizadas[0];
                    case Pieza.tiposDePieza.RojaTemporizada:
                        return Game1.texturaPiezasTemporizadas[1];
                    case Pieza.tiposDePieza.AzulTemporizada:
                        return Game1.texturaPiezasTemporizadas[2];
                    case Pieza.tiposDePieza.AmarillaTemporizada:
                        return Game1.texturaPiezasTemporizadas[3];
                    case Pieza.tiposDePieza.CianTemporizada:
                        return Game1.texturaPiezasTemporizadas[4];
                    case Pieza.tiposDePieza.RosaTemporizada:
                        return Game1.texturaPiezasTemporizadas[5];
                    case Pieza.tiposDePieza.RocaHielo:
                        // Frozen rock has its own single texture.
                        return Game1.texturaPiezaRocaHielo;
                    case Pieza.tiposDePieza.Diamante:
                        // Diamond has its own single texture.
                        return Game1.texturaPiezaDiamante;
                    case Pieza.tiposDePieza.RelojBomba:
                        // Always the frame at index 8 here; the frame that follows the bomb's
                        // remaining time comes from TexturaSegunPiezaReloj.
                        return Game1.texturaRelojBomba[8];
                    case Pieza.tiposDePieza.Vacio:
                        // Empty cells have no image, so callers get null and must skip drawing.
                        return null;
                }

                // Reached by any type not listed above; the type name goes in the message.
                throw new NotImplementedException(tipoPieza.ToString());
            }

            /// <summary>
            /// Returns the grey texture while the piece's grey counter is positive, whatever its
            /// type; otherwise the texture for its type.
            /// </summary>
            public Texture2D TexturaSegunPieza(Pieza pieza) {

                // Greyness wins over the type, so a green piece with contadorPiezaGris 1 (as
                // PiezaSegunAtaque builds for grey attacks) draws grey.
                if (pieza.contadorPiezaGris > 0) {
                    return Game1.texturaPiezaGris;
                }

                /*devolución de la textura*/
                Texture2D texturaPieza = this.TexturaSegunPiezaHelper(pieza.tipoPieza);

                // May be null for empty pieces that are not grey.
                return texturaPieza;
            }

            /// <summary>
            /// Picks the bomb frame from the remaining time, clamped to 0..8: a time of 9, as set
            /// by PiezaSegunAtaque, shows frame 8, and a negative time shows frame 0.
            /// </summary>
            public Texture2D TexturaSegunPiezaReloj(Pieza pieza) {
                // Guards the array lookup below, which only makes sense for bombs.
                if (pieza.tipoPieza != Pieza.tiposDePieza.RelojBomba) throw new Exception("la pieza no era un reloj");

                // The clamp keeps the index inside the frames 0..8 this method can address.
                return Game1.texturaRelojBomba[MathHelper.Clamp(pieza.tiempoRelojBomba, 0, 8)];
            }

            /// <summary>
            /// Shifts a cell's drawing position by its state counter in the direction it is moving,
            /// so a piece partway through a move draws between cells; for MoviendoIzquierda with
            /// counter 12, X drops by 12. States without a case, such as Reposo, return the input
            /// unchanged.
            /// </summary>
            public Vector2 ModificaCoordenadasPieza(Vector2 coordenadasPieza, Pieza casilla) {
                // Vector2 is a struct, so changing this copy leaves the caller's value as it was.
                Vector2 coordenadasRevisadas = coordenadasPieza;
                switch (casilla.estadoPieza) {
                    case Pieza.estadosDePieza.MoviendoAbajo:
                        // Downward move adds the counter to Y, Y growing downward on screen.
                        coordenadasRevisadas.Y += casilla.contadorEstadoDePieza;
                        break;
                    case Pieza.estadosDePieza.MoviendoIzquierda:
                        // Leftward move subtracts the counter from X.
                        coordenadasRevisadas.X -= casilla.contadorEstadoDePieza;
                        break;
                    case Pieza.estadosDePieza.MoviendoDerecha:
                        // Rightward move adds the counter to X.
                        coordenadasRevisadas.X += casilla.contadorEstadoDePieza;
                        break;
                    case Pieza.estadosDePieza.MoviendoseArriba:
                        // Upward move subtracts the counter from Y.
                        coordenadasRevisadas.Y -= casilla.contadorEstadoDePieza;
                        break;
                    case Pieza.estadosDePieza.CaidaLibre:
                        // Free fall uses the same downward offset as MoviendoAbajo.
                        coordenadasRevisadas.Y += casilla.contadorEstadoDePieza;
                        break;
                }
                return coordenadasRevisadas;
            }

            /// <summary>
            /// Draws one cell at coordenadasPieza with its type-specific effect: plain draws with
            /// motion blur, plus flicker, inflate, break, burst, flip or rotate animations driven
            /// by contadorEstadoDePieza while the piece is Desapareciendo. Needs an open
            /// SpriteBatch and throws for types it does not handle.
            /// </summary>
            public void DibujaPieza(Vector2 coordenadasPieza, Pieza casilla, Color tinte) {
                // Truncating to whole pixels (toward zero) keeps sprites on pixel boundaries.
                coordenadasPieza.X = (int)coordenadasPieza.X;
                coordenadasPieza.Y = (int)coordenadasPieza.Y;

                SpriteBatch spriteBatch = Game1.spriteBatch; //teórico por código

                // Returning early also avoids asking for the null texture that empty cells map to.
                if (casilla.tipoPieza == Pieza.tiposDePieza.Vacio) return; //no existe imagen para spacios de tipo vacío

                int contador = casilla.contadorEstadoDePieza;
                // Negative counters are treated as 0 so the progress ratios below never go
                // negative.
                if (contador < 0) { contador = 0; } //para animar los efectos sin que provoquen un crash del juego

                Color colorTmp;
                colorTmp = tinte;
                // Centre of the piece, used as the pivot for rotation and scale; draws that use it
                // add 24 to the position so the unrotated sprite still lands with its top-left at
                // coordenadasPieza.
                Vector2 origenPieza = new Vector2(24, 24); //centro de la pieza para que se pueda rotar  

                //se ajusta el estado de la variable para que genere el efecto
                switch (casilla.tipoPieza) {

                    case Pieza.tiposDePieza.Verde:
                    case Pieza.tiposDePieza.Roja:
                    case Pieza.tiposDePieza.Azul:
                    case Pieza.tiposDePieza.Amarilla:
                    case Pieza.tiposDePieza.Cian:
                    case Pieza.tiposDePieza.Rosa:

                        // The piece is drawn first so the aura below appears on top of it.
                        this.DibujaPiezaConMotionBlur(casilla, coordenadasPieza, tinte);

                        if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo) { //aca se le suma al parpadeo
                            // Progress runs from 0 to 1 over the disappear delay.
                            float parpadeo = (float)contador / Game1.RETARDO_DESAPARICION_DE_PIEZAS;
                            parpadeo *= 1.5f;
                            // |sin(1.5·π·progress)| gives one and a half flashes: at progress 1/3
                            // it is sin(π/2) = 1 (alpha 255), at 2/3 it is sin(π) = 0, and at the
                            // end |sin(1.5π)| = 1 again.
                            parpadeo = (float)Math.Sin(parpadeo * Math.PI);
                            parpadeo = Math.Abs(parpadeo);

                            colorTmp = new Color(colorTmp.R, colorTmp.G, colorTmp.B, (byte)(255 * parpadeo));                            
                            // The aura is offset 24 px up and left, so a texture twice the piece's
                            // size centres over it.
                            spriteBatch.Draw(Game1.auraExplosion, new Vector2(coordenadasPieza.X - 24, coordenadasPieza.Y - 24), colorTmp);
                        }
                        break;

                    case Pieza.tiposDePieza.RocaNormal:

                        Vector2 escala = new Vector2(1, 1);
                        //modificamos el vector escala para que se infle la roca
                        if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo) {
                            // Ratio of elapsed counter to the full disappear delay.
                            float progreso = (float)contador / Game1.RETARDO_DESAPARICION_DE_PIEZAS; //va de 0 a 1

                            // Four π over the animation gives two full sine cycles.
                            float radianes = progreso * (float)Math.PI * 4;
                            // 1 + sin/4 ranges 0.75..1.25; for example at progress 0.125 the angle
                            // is π/2, so the scale peaks at 1.25.
                            escala = new Vector2(((float)Math.Sin(radianes) / 4) + escala.X, ((float)Math.Sin(radianes) / 4) + escala.Y);

                            // Clamping at 1 removes the shrinking half of each cycle, so the rock
                            // puffs up to 1.25 twice and otherwise stays at normal size.
                            escala = new Vector2(MathHelper.Clamp(escala.X, 1, 2), MathHelper.Clamp(escala.Y, 1, 2));
                        }

                        // Drawn around the centre (+24 with origin 24,24) so the inflation grows
                        // evenly in all directions.
                        this.DibujaPiezaConMotionBlur(casilla, new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), null, tinte, 0, origenPieza, escala, SpriteEffects.None, 0);

                        break;

                    case Pieza.tiposDePieza.RocaHielo:

                        // Base ice block is always drawn; the rock texture is layered over it as
                        // it breaks.
                        this.DibujaPiezaConMotionBlur(casilla, coordenadasPieza, tinte);

                        if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo) {//aca se agrega el efecto de rotura

                            // Overlay alpha grows from 0 toward 255 as the counter nears the
                            // disappear delay, so the ice fades into plain rock.
                            colorTmp = new Color(colorTmp.R, colorTmp.G, colorTmp.B, (byte)(contador * 255 / Game1.RETARDO_DESAPARICION_DE_PIEZAS));

                            // Drawn at the piece's top-left without an origin, exactly over the
                            // ice texture.
                            spriteBatch.Draw(Game1.texturaPiezaRoca, coordenadasPieza, colorTmp);
                        }

                        break;

                    case Pieza.tiposDePieza.Diamante:


                        // The burst copy is drawn before the normal diamond so the diamond stays
                        // on top of it.
                        if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo) {

                            //creación de variables
                            colorTmp = new Color(colorTmp.R, colorTmp.G, colorTmp.B, (byte)(255 - (contador * 255 / Game1.RETARDO_DESAPARICION_DE_PIEZAS)));
                            // Scale grows from 0 to 4 over the disappear delay while the alpha
                            // falls from 255 to 0, giving an expanding, fading copy; halfway it is
                            // twice size at about half alpha.
                            Vector2 escalaD = new Vector2(contador * 4f / Game1.RETARDO_DESAPARICION_DE_PIEZAS, contador * 4f / Game1.RETARDO_DESAPARICION_DE_PIEZAS);

                            //efecto
                            spriteBatch.Draw(this.TexturaSegunPieza(casilla), new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), null, colorTmp, 0, origenPieza, escalaD, SpriteEffects.None, 0);
                        }

                        // The normal diamond is drawn in every state, on top of any burst copy.
                        this.DibujaPiezaConMotionBlur(casilla, coordenadasPieza, tinte);

                        break;

                    case Pieza.tiposDePieza.VerdeEncapsulada:
                    case Pieza.tiposDePieza.RojaEncapsulada:
                    case Pieza.tiposDePieza.AzulEncapsulada:
                    case Pieza.tiposDePieza.AmarillaEncapsulada:
                    case Pieza.tiposDePieza.CianEncapsulada:
                    case Pieza.tiposDePieza.RosaEncapsulada:

                        // Horizontal scale set from the flip angle; the vertical scale stays 1.
                        float escalaXEnc;
                        // Full size unless the piece is disappearing.
                        Vector2 escalaE = new Vector2(1, 1);
                        if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo) {
                            // The angle runs 0..540 degrees over the delay, and its cosine becomes
                            // the X scale: positive on 0-90 and 270-450 degrees, negative on
                            // 90-270 and 450-540, ending at -1.
                            escalaXEnc = MathHelper.ToRadians(contador * 540 / Game1.RETARDO_DESAPARICION_DE_PIEZAS);//se toma el back de una pieza y se le da un efecto de giro
                            // A cosine near 0 makes the piece a thin vertical line, which looks
                            // like a card turning edge-on.
                            escalaE.X = (float)Math.Cos(escalaXEnc);
                        }

                        // While the cosine is positive the encapsulated face shows; when it is
                        // negative the face beneath shows, so the flip passes encapsulated, plain,
                        // encapsulated, plain and ends on the plain piece at full width.
                        if (escalaE.X > 0) {
                            this.DibujaPiezaConMotionBlur(casilla, new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), null, tinte, 0, origenPieza, escalaE, SpriteEffects.None, 0);
                        } else { //efecto para terminar de girar la pieza
                            // The plain colour piece comes from PiezaSiguiente, and the negative
                            // scale is made positive because the sign only says which face shows;
                            // this branch draws once, without the motion blur.
                            spriteBatch.Draw(this.TexturaSegunPieza(this.PiezaSiguiente(casilla)), new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), null, tinte, 0, origenPieza, new Vector2(escalaE.X * -1, escalaE.Y), SpriteEffects.None, 0);
                        }

                        break;

                    case Pieza.tiposDePieza.VerdeTemporizada:
                    case Pieza.tiposDePieza.RojaTemporizada:
                    case Pieza.tiposDePieza.AzulTemporizada:
                    case Pieza.tiposDePieza.AmarillaTemporizada:
                    case Pieza.tiposDePieza.CianTemporizada:
                    case Pieza.tiposDePieza.RosaTemporizada:

                        // While disappearing, the old tile rotates out and the next one rotates
                        // in: the outgoing angle runs 0 to 180 degrees and the incoming one -180
                        // to 0, so both reach the upright position only at the ends.
                        if (casilla.estadoPieza == Pieza.estadosDePieza.Desapareciendo) {

                            //creación de variables
                            float escalaTE = MathHelper.ToRadians(contador * 180 / Game1.RETARDO_DESAPARICION_DE_PIEZAS);
                            // Incoming angle is the outgoing angle minus 180; halfway through, the
                            // old tile sits at 90 degrees and the new one at -90, each at about
                            // half opacity.
                            float escalaI = MathHelper.ToRadians((contador * 180 / Game1.RETARDO_DESAPARICION_DE_PIEZAS) - 180);
                            // Pure colour of the piece's hue, used for the digit.
                            Color colorT = this.ColorSegunPieza(casilla.tipoPieza);
                            // Only the alpha of this colour changes with progress, rising from 0
                            // to 255 over the delay; it drives the incoming draws, and its
                            // complement drives the outgoing ones.
                            colorTmp = new Color(colorT.R, this.ColorSegunPieza(casilla.tipoPieza).G, this.ColorSegunPieza(casilla.tipoPieza).B, (byte)(contador * 255 / Game1.RETARDO_DESAPARICION_DE_PIEZAS));

                            //efecto
                            spriteBatch.Draw(this.TexturaSegunPieza(casilla), new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), null, new Color(tinte.R, tinte.G, tinte.B, (byte)(255 - colorTmp.A)), escalaTE, origenPieza, 1f, SpriteEffects.None, 0);
                            // The digit is the counter modulo 10, so only one digit shows (12
                            // shows 2); the origin (14, 22) puts the text 10 px right and 2 px
                            // down from the piece's top-left corner and makes it rotate with the
                            // tile.
                            spriteBatch.DrawString(Game1.fuenteCartelicos, Convert.ToString(casilla.numeroDePiezaTemporizada % 10), new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), this.ColorSegunPieza(casilla.tipoPieza), escalaTE, new Vector2(origenPieza.X - 10, origenPieza.Y - 2), 1f, SpriteEffects.None, 0);

                            // Above 1 the incoming tile is the same timed piece showing the
                            // counter minus one; at 1, the else branch brings in the plain colour
                            // piece instead.
                            if (casilla.numeroDePiezaTemporizada > 1) {
                                // Incoming tile alpha is colorTmp.A, so it fades in as the
                                // outgoing one fades out.
                                spriteBatch.Draw(this.TexturaSegunPieza(casilla), new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), null, new Color(tinte.R, tinte.G, tinte.B, (byte)(colorTmp.A)), escalaI, origenPieza, 1f, SpriteEffects.None, 0);
                                // Shows the next count, modulo 10, in the fading-in colour.
                                spriteBatch.DrawString(Game1.fuenteCartelicos, Convert.ToString((casilla.numeroDePiezaTemporizada - 1) % 10), new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), colorTmp, escalaI, new Vector2(origenPieza.X - 10, origenPieza.Y - 2), 1f, SpriteEffects.None, 0);
                            } else {
                                // The last step reveals the plain piece given by PiezaSiguiente,
                                // for example a red timed piece becomes plain red.
                                spriteBatch.Draw(this.TexturaSegunPieza(this.PiezaSiguiente(casilla)), new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), null, new Color(tinte.R, tinte.G, tinte.B, colorTmp.A), escalaI, origenPieza, 1f, SpriteEffects.None, 0);

                            }

                        } else {
                            // Resting or moving timed pieces draw normally around their centre
                            // with motion blur.
                            this.DibujaPiezaConMotionBlur(casilla, new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), null, tinte, 0, origenPieza, new Vector2(1f, 1f), SpriteEffects.None, 0);
                            // The digit always goes through the blur helper, which draws
                            // numMuestrasMotionBlur translucent copies; when the piece is not
                            // moving every copy lands at the same spot and they stack.
                            this.DibujaTextoConMotionBlur(casilla, spriteBatch, Game1.fuenteCartelicos, Convert.ToString(casilla.numeroDePiezaTemporizada % 10), new Vector2(coordenadasPieza.X + 24, coordenadasPieza.Y + 24), 0, new Color(ColorSegunPieza(casilla.tipoPieza), tinte.A), new Vector2(origenPieza.X - 10, origenPieza.Y - 2), new Vector2(1f, 1f), SpriteEffects.None, 0);
                        }

                        break;

                    case Pieza.tiposDePieza.RelojBomba:
                        // The three-argument blur overload picks the bomb frame from the remaining
                        // time.
                        this.DibujaPiezaConMotionBlur(casilla, coordenadasPieza, tinte);
                        break;

                    default:
                        // Any type without a case here, including ones the texture lookup knows,
                        // throws with the type's name.
                        throw new NotImplementedException(casilla.tipoPieza.ToString());
                }
            }

            /// <summary>
            /// Draws a piece at its top-left coordinate: moving or falling pieces as
            /// numMuestrasMotionBlur translucent copies spread by CalculaCoordenadaParaMotionBlur,
            /// all other states as a single opaque draw.
            /// </summary>
            private void DibujaPiezaConMotionBlur(Pieza pieza, Vector2 coordenadaPieza, Color tinte) {
                SpriteBatch spriteBatch = Game1.spriteBatch;


                Texture2D textura;
                // Bombs take the frame for their remaining time instead of the fixed frame from
                // TexturaSegunPieza.
                if (pieza.tipoPieza == Pieza.tiposDePieza.RelojBomba) {//seleccionamos la textura
                    textura = this.TexturaSegunPiezaReloj(pieza);
                } else {
                    textura = this.TexturaSegunPieza(pieza);
                }


                // Only the movement states get a trail; the default case covers resting,
                // disappearing and every other state.
                switch (pieza.estadoPieza) {

                    //sólo si debemos hacer efecto en movimiento
                    case Pieza.estadosDePieza.MoviendoAbajo:
                    case Pieza.estadosDePieza.MoviendoIzquierda:
                    case Pieza.estadosDePieza.MoviendoDerecha:
                    case Pieza.estadosDePieza.MoviendoseArriba:
                    case Pieza.estadosDePieza.CaidaLibre:

                        //creamos un tinte más transparente
                        tinte = new Color(tinte.R, tinte.G, tinte.B, (byte)(tinte.A * Game1.visibilidadMuestra));

                        // The number of copies comes from Game1.numMuestrasMotionBlur, not from a
                        // fixed count.
                        for (int i = 0; i < Game1.numMuestrasMotionBlur; i++) { //hacemos 5 sombras

                            // Each sample index gives a slightly shifted position, producing the
                            // trail.
                            spriteBatch.Draw(textura, this.CalculaCoordenadaParaMotionBlur(pieza, coordenadaPieza, i), tinte);

                        }

                        break;
                    default: //si no hay efecto, dibujo normalmente
                        // Non-moving pieces are drawn once at full tint.
                        spriteBatch.Draw(textura, coordenadaPieza, tinte);
                        break;
                }
            }

            /// <summary>
            /// Same trail logic as the three-argument overload but with the full Draw signature
            /// (source rectangle, rotation, pivot, scale, effects, depth); the texture always comes
            /// from TexturaSegunPieza, so there is no bomb-frame choice here.
            /// </summary>
            private void DibujaPiezaConMotionBlur(Pieza pieza, Vector2 coordenadaPieza, Rectangle? rectangulo, Color tinte, float rotacion, Vector2 centro, Vector2 escala, SpriteEffects spriteEffects, float layer) {
                SpriteBatch spriteBatch = Game1.spriteBatch;

                // Only the movement states get a trail; the rest draw once in the default case.
                switch (pieza.estadoPieza) {

                    //sólo si debemos hacer efecto en movimiento
                    case Pieza.estadosDePieza.MoviendoAbajo:
                    case Pieza.estadosDePieza.MoviendoIzquierda:
                    case Pieza.estadosDePieza.MoviendoDerecha:
                    case Pieza.estadosDePieza.MoviendoseArriba:
                    case Pieza.estadosDePieza.CaidaLibre:

                        //creamos un tinte más transparente
                        tinte = new Color(tinte.R, tinte.G, tinte.B, (byte)(tinte.A * Game1.visibilidadMuestra));

                        // Copy count is Game1.numMuestrasMotionBlur.
                        for (int i = 0; i < Game1.numMuestrasMotionBlur; i++) { //hacemos 5 sombras

                            // Rotation, pivot and scale apply to every copy, so scaled or rotated
                            // pieces keep their trail.
                            spriteBatch.Draw(this.TexturaSegunPieza(pieza), this.CalculaCoordenadaParaMotionBlur(pieza, coordenadaPieza, i), rectangulo, tinte, rotacion, centro, escala, spriteEffects, layer);

                        }

                        break;
                    default: //si no hay efecto, dibujo normalmente
                        // Single draw with the same transform when not moving.
                        spriteBatch.Draw(this.TexturaSegunPieza(pieza), coordenadaPieza, rectangulo, tinte, rotacion, centro, escala, spriteEffects, layer);
                        break;
                }
            }

            /// <summary>
            /// Draws text numMuestrasMotionBlur times at reduced alpha along the piece's motion
            /// trail, so digits on timed pieces follow the same blur as the piece. Unlike the piece
            /// helpers it has no state check and always draws every copy.
            /// </summary>
            private void DibujaTextoConMotionBlur(Pieza pieza, SpriteBatch spriteBatch, SpriteFont fuente, string texto, Vector2 coordenada, float rotacion, Color tinte, Vector2 centro, Vector2 escala, SpriteEffects spriteEffects, float layer) {

                 //creamos un tinte más transparente
                tinte = new Color(tinte.R, tinte.G, tinte.B, (byte)(tinte.A * Game1.visibilidadMuestra));

                // When the piece is not moving, all copies share one position.
                for (int i = 0; i < Game1.numMuestrasMotionBlur; i++) { //hacemos 5 sombras

                    // Positions come from the same calculation as the piece copies, keeping text
                    // and tile aligned.
                    spriteBatch.DrawString(fuente, texto, this.CalculaCoordenadaParaMotionBlur(pieza, coordenada, i), tinte, rotacion, centro, escala, spriteEffects, layer);

                }

            }

            /// <summary>
            /// Offsets a position for one blur sample: free fall places samples above the piece
            /// (behind its fall), sideways or vertical moves step one pixel per sample in the move
            /// direction, and other states return the position unchanged.
            /// </summary>
            private Vector2 CalculaCoordenadaParaMotionBlur(Pieza pieza, Vector2 coordenadaPieza, int numMuestra) {

                // Stays zero unless one of the movement cases sets it.
                Vector2 delta = new Vector2();

                switch (pieza.estadoPieza) {

                    case Pieza.estadosDePieza.CaidaLibre:
                        // Spreads the samples over one frame's fall distance; for velocidadDeCaida
                        // 10 and 5 samples, sample i sits 2·i px higher: 0, 2, 4, 6, 8.
                        coordenadaPieza = new Vector2(coordenadaPieza.X, coordenadaPieza.Y - pieza.velocidadDeCaida / Game1.numMuestrasMotionBlur * numMuestra);
                        break;

                    case Pieza.estadosDePieza.MoviendoAbajo:
                    case Pieza.estadosDePieza.MoviendoIzquierda:
                    case Pieza.estadosDePieza.MoviendoDerecha:
                    case Pieza.estadosDePieza.MoviendoseArriba:

                        //creamos el delta
                        switch (pieza.estadoPieza) {
                            case Pieza.estadosDePieza.MoviendoAbajo:
                                // Eight pixels downward; divided by 8 below, this is 1 px per
                                // sample.
                                delta = new Vector2(0, 8);
                                break;
                            case Pieza.estadosDePieza.MoviendoDerecha:
                                // Eight pixels to the right.
                                delta = new Vector2(8, 0);
                                break;
                            case Pieza.estadosDePieza.MoviendoIzquierda:
                                // Eight pixels to the left.
                                delta = new Vector2(-8, 0);
                                break;
                            case Pieza.estadosDePieza.MoviendoseArriba:
                                // Eight pixels upward.
                                delta = new Vector2(0, -8);
                                break;
                        }

                        //calculamos la nueva coordenada
                        coordenadaPieza = new Vector2(coordenadaPieza.X + (delta.X / 8f) * numMuestra, coordenadaPieza.Y + (delta.Y / 8f) * numMuestra);
                        break;

                }

                return coordenadaPieza;

            }

            /// <summary>
            /// Draws a faint trail for every occupied resting cell that the panel's shock-wave
            /// effect currently displaces, from its displaced position back toward its resting
            /// spot; needs an open batch.
            /// </summary>
            public void DibujaBlurDeOndaExpansiva(PanelDePiezas panel) {
                SpriteBatch spriteBatch = Game1.spriteBatch;


                // Scans columns (i) and rows (j) in full on every call.
                for (int i = 0; i < panel.columnas; i++) {
                    for (int j = 0; j < panel.filas; j++) {

                        // Only non-empty resting pieces qualify; moving or disappearing ones get
                        // no shock-wave trail.
                        if (panel.casillas[i, j].tipoPieza != Pieza.tiposDePieza.Vacio && panel.casillas[i, j].estadoPieza == Pieza.estadosDePieza.Reposo) {

                            // Position relative to the panel origin, not the screen, shifted up by
                            // the panel's vertical scroll.
                            Vector2 coordenada = new Vector2(Game1.ANCHO_CASILLA * i, Game1.ANCHO_CASILLA * j - panel.escrolVertical);
                            // For resting pieces the state switch matches no case, so this returns
                            // the coordinate unchanged.
                            coordenada = this.ModificaCoordenadasPieza(coordenada, panel.casillas[i, j]);

                            Vector2 coordenadaEfecto;
                            // A trail is drawn only when the shock-wave effect returns a position
                            // different from the resting one.
                            if ((coordenadaEfecto = panel.sistemaDeEfectosDeCasillas.aplicaEfectos(i, j, coordenada, SistemaDeEfectosDeCasillas.TiposDeEfectosDeCasillas.OndaExpansiva)) != coordenada) {
                                // Trail runs between the resting and the displaced positions.
                                DibujaBlurPiezaInterpolada(spriteBatch, coordenada, coordenadaEfecto, panel.casillas[i, j]);

                            }



                        }

                    }
                }


            }

            /// <summary>
            /// Draws numMuestrasMotionBlur faint copies of a piece placed by Lerp between the
            /// effect position and the resting position, and for timed pieces a faint digit on each
            /// copy.
            /// </summary>
            private void DibujaBlurPiezaInterpolada(SpriteBatch spriteBatch, Vector2 coordenadaPieza, Vector2 coordenadaPiezaEfecto, Pieza pieza) {

                Texture2D textura;
                // Bombs use the frame for their remaining time, as in the other blur helpers.
                if (pieza.tipoPieza == Pieza.tiposDePieza.RelojBomba) {//seleccionamos la textura
                    textura = this.TexturaSegunPiezaReloj(pieza);
                } else {
                    textura = this.TexturaSegunPieza(pieza);
                }
                // Only used here as the base for the digit's text origin; the piece copies are
                // drawn without an origin.
                Vector2 origenPieza = new Vector2(24, 24);



                for (int i = 0; i < Game1.numMuestrasMotionBlur; i++) {

                    // Lerp with amount 0 gives the effect coordinate, so the first copy sits at
                    // the displaced position and the rest are placed by the ratio i /
                    // numMuestrasMotionBlur.
                    Vector2 posicion = new Vector2(MathHelper.Lerp(coordenadaPiezaEfecto.X, coordenadaPieza.X, i / Game1.numMuestrasMotionBlur), MathHelper.Lerp(coordenadaPiezaEfecto.Y, coordenadaPieza.Y, i / Game1.numMuestrasMotionBlur));
                    // Fixed alpha 32 out of 255 keeps each copy faint.
                    spriteBatch.Draw(textura, posicion, new Color(255, 255, 255, 32));

                    switch (pieza.tipoPieza) {
                        case Pieza.tiposDePieza.VerdeTemporizada:
                        case Pieza.tiposDePieza.RojaTemporizada:
                        case Pieza.tiposDePieza.AzulTemporizada:
                        case Pieza.tiposDePieza.AmarillaTemporizada:
                        case Pieza.tiposDePieza.CianTemporizada:
                        case Pieza.tiposDePieza.RosaTemporizada:
                            // The digit uses the same (14, 22) origin trick as DibujaPieza, so it
                            // lands 10 px right and 2 px down of each copy's top-left; it shows
                            // the full count without the modulo 10 and at alpha 64.
                            spriteBatch.DrawString(Game1.fuenteCartelicos, Convert.ToString(pieza.numeroDePiezaTemporizada), new Vector2(posicion.X + 24, posicion.Y + 24), new Color(ColorSegunPieza(pieza.tipoPieza).R, ColorSegunPieza(pieza.tipoPieza).G, ColorSegunPieza(pieza.tipoPieza).B, (byte)64), 0, new Vector2(origenPieza.X - 10, origenPieza.Y - 2), 1f, SpriteEffects.None, 0);
                            break;

                    }
                }
            }

            /// <summary>
            /// Draws text with a black drop shadow one pixel up and to the left; the shadow takes
            /// the text colour's alpha so both fade together.
            /// </summary>
            public void imprimeTextoConSombra(SpriteFont fuente, string texto, Vector2 posicion, Color color) {
                SpriteBatch spriteBatch = Game1.spriteBatch;

                // The shadow is drawn first so the coloured text ends on top.
                spriteBatch.DrawString(fuente, texto, new Vector2(posicion.X - 1, posicion.Y - 1), new Color(Color.Black, color.A)); //imprimimos sombra
                // The coloured text is drawn at the requested position, over its shadow.
                spriteBatch.DrawString(fuente, texto, posicion, color); //imprimimos texto a color

            }

            /// <summary>
            /// Same shadowed text with a uniform scale about the top-left; the shadow offset stays
            /// one pixel whatever the scale.
            /// </summary>
            public void imprimeTextoConSombra(SpriteFont fuente, string texto, Vector2 posicion, Color color, float escala) {
                SpriteBatch spriteBatch = Game1.spriteBatch;

                // Shadow with zero origin, so scaling grows the text right and down from posicion.
                spriteBatch.DrawString(fuente, texto, new Vector2(posicion.X - 1, posicion.Y - 1), new Color(Color.Black, color.A), 0, new Vector2(0, 0), escala, SpriteEffects.None, 0); //imprimimos sombra
                // Coloured text drawn with the same scale, over the shadow.
                spriteBatch.DrawString(fuente, texto, posicion, color, 0, new Vector2(0, 0), escala, SpriteEffects.None, 0); //imprimimos texto a color

            }

            /// <summary>
            /// Same as the float overload but with separate X and Y scales.
            /// </summary>
            public void imprimeTextoConSombra(SpriteFont fuente, string texto, Vector2 posicion, Color color, Vector2 escala) {
                SpriteBatch spriteBatch = Game1.spriteBatch;

                // Shadow with the vector scale.
                spriteBatch.DrawString(fuente, texto, new Vector2(posicion.X - 1, posicion.Y - 1), new Color(Color.Black, color.A), 0, new Vector2(0, 0), escala, SpriteEffects.None, 0); //imprimimos sombra
                // Coloured text drawn with the vector scale, over the shadow.
                spriteBatch.DrawString(fuente, texto, posicion, color, 0, new Vector2(0, 0), escala, SpriteEffects.None, 0); //imprimimos texto a color

            }

            /// <summary>
            /// Returns a copy of the piece with its type moved one step along its decay:
            /// encapsulated and timed pieces become the plain piece of their colour, frozen rock
            /// becomes normal rock, and every other type becomes Vacio (for example normal rock or
            /// a plain red piece). The argument is left untouched.
            /// </summary>
            public Pieza PiezaSiguiente(Pieza pieza) {//devuelve la siguente pieza habiendo siguiendo la progresion de una pieza (ejemplo, siguiente de encapsulada es normal)
                Pieza.tiposDePieza tipoDePieza = pieza.tipoPieza;
                // Copy constructor, so the other fields come from the original and only tipoPieza
                // is changed below.
                Pieza piezaSig = new Pieza(pieza);

                switch (tipoDePieza) {
                    case Pieza.tiposDePieza.AmarillaEncapsulada:
                    case Pieza.tiposDePieza.AmarillaTemporizada:
                        piezaSig.tipoPieza = Pieza.tiposDePieza.Amarilla;
                        break;
                    case Pieza.tiposDePieza.AzulEncapsulada:
                    case Pieza.tiposDePieza.AzulTemporizada:
                        piezaSig.tipoPieza = Pieza.tiposDePieza.Azul;
                        break;
                    case Pieza.tiposDePieza.CianEncapsulada:
                    case Pieza.tiposDePieza.CianTemporizada:
                        piezaSig.tipoPieza = Pieza.tiposDePieza.Cian;
                        break;
                    case Pieza.tiposDePieza.RojaEncapsulada:
                    case Pieza.tiposDePieza.RojaTemporizada:
                        piezaSig.tipoPieza = Pieza.tiposDePieza.Roja;
                        break;
                    case Pieza.tiposDePieza.RosaEncapsulada:
                    case Pieza.tiposDePieza.RosaTemporizada:
                        piezaSig.tipoPieza = Pieza.tiposDePieza.Rosa;
                        break;
                    case Pieza.tiposDePieza.VerdeEncapsulada:
                    case Pieza.tiposDePieza.VerdeTemporizada:
                        piezaSig.tipoPieza = Pieza.tiposDePieza.Verde;
                        break;
                    case Pieza.tiposDePieza.RocaHielo:
                        piezaSig.tipoPieza = Pieza.tiposDePieza.RocaNormal;
                        break;
                    default:
                        // Anything without a later stage ends as an empty cell.
                        piezaSig.tipoPieza = Pieza.tiposDePieza.Vacio;
                        break;
                }

                return piezaSig;
            }

            /// <summary>
            /// Pure RGB colour for the hue shared by the plain, encapsulated and timed variants;
            /// used for the digits on timed pieces. Types without a colour get white.
            /// </summary>
            private Color ColorSegunPieza(Pieza.tiposDePieza tipoDePieza) { //devuelve el color de la pieza segun su tipo
                switch (tipoDePieza) {
                    case Pieza.tiposDePieza.Verde:
                    case Pieza.tiposDePieza.VerdeEncapsulada:
                    case Pieza.tiposDePieza.VerdeTemporizada:
                        return new Color(0, 255, 0);
                    case Pieza.tiposDePieza.Roja:
                    case Pieza.tiposDePieza.RojaEncapsulada:
                    case Pieza.tiposDePieza.RojaTemporizada:
                        return new Color(255, 0, 0);
                    case Pieza.tiposDePieza.Azul:
                    case Pieza.tiposDePieza.AzulEncapsulada:
                    case Pieza.tiposDePieza.AzulTemporizada:
                        return new Color(0, 0, 255);
                    case Pieza.tiposDePieza.Amarilla:
                    case Pieza.tiposDePieza.AmarillaEncapsulada:
                    case Pieza.tiposDePieza.AmarillaTemporizada:
                        return new Color(255, 255, 0);
                    case Pieza.tiposDePieza.Cian:
                    case Pieza.tiposDePieza.CianEncapsulada:
                    case Pieza.tiposDePieza.CianTemporizada:
                        return new Color(0, 255, 255);
                    case Pieza.tiposDePieza.Rosa:
                    case Pieza.tiposDePieza.RosaEncapsulada:
                    case Pieza.tiposDePieza.RosaTemporizada:
                        return new Color(255, 0, 255);

                }
                // Rocks, diamonds, bombs and empty cells land here.
                return Color.White;
            }

            /// <summary>
            /// Returns the X and Y scales that stretch a texture to ancho by alto; with
            /// proporcional the smaller factor is used for both, so the texture fits inside without
            /// distortion. For a 200x100 texture into 100x100: X 0.5, Y 1.0, and proportional gives
            /// 0.5 for both, drawing at 100x50.
            /// </summary>
            public Vector2 ajustaEscalaDeTextura(Texture2D textura, int ancho, int alto, bool proporcional) { //reescala la textura para que encaje mejor en un rectángulo

                Vector2 escala = new Vector2(); //de salida
                // Float cast avoids integer division; 100 / 200 would otherwise give 0.
                escala.X = (float)ancho / textura.Width;
                escala.Y = (float)alto / textura.Height;

                if (proporcional) //no achata la textura
                {
                    // Using the smaller factor makes the limiting side fit exactly and leaves the
                    // other side with a margin.
                    if (escala.X > escala.Y) {
                        escala.X = escala.Y;  //ajustamos las escalas a la menor de ambas
                    } else {
                        escala.Y = escala.X;
                    }
                }

                return escala;
            }

            /// <summary>
            /// Texture centre in pixels using integer halves; a 101-pixel-wide texture gives X 50.
            /// </summary>
            public Vector2 CentroDeTextura(Texture2D textura) {
                return new Vector2 {
                    X = textura.Width / 2,
                    Y = textura.Height / 2
                };
            }

            /// <summary>
            /// Panel's graphic origin plus 24 px per column and per row; for 6 columns and 12 rows
            /// that adds (144, 288).
            /// </summary>
            public Vector2 centroDelPanel(PanelDePiezas panel) {
                Vector2 punto = new Vector2(panel.coordenadaGraficaDelPanel.X + 24 * (panel.columnas), panel.coordenadaGraficaDelPanel.Y + 24 * panel.filas);
                return punto;
            }

            //obtiene una textura con la forma de la pieza con la que se ataca un tipo de panel
            public Texture2D texturaSegunTipoDeAtaque(Game1.tiposDeAtaque tipoDeAtaque) {

                // Temporary piece built only so TexturaSegunPieza can be reused for the lookup.
                Pieza pieza = new Pieza();

                switch (tipoDeAtaque) {
                    // Each attack is shown with one representative piece; coloured attacks use the
                    // green variant.
                    case Game1.tiposDeAtaque.Diamante:
                        pieza.tipoPieza = Pieza.tiposDePieza.Diamante;
                        return this.TexturaSegunPieza(pieza);
                    case Game1.tiposDeAtaque.PiezasEncapsuladas:
                        pieza.tipoPieza = Pieza.tiposDePieza.VerdeEncapsulada;
                        return this.TexturaSegunPieza(pieza);
                    case Game1.tiposDeAtaque.PiezasGrises:
                        // Grey attack returns the grey texture directly, since its piece type
                        // alone would map to a colour texture.
                        return Game1.texturaPiezaGris;
                    case Game1.tiposDeAtaque.PiezasTemporizadas:
                        pieza.tipoPieza = Pieza.tiposDePieza.VerdeTemporizada;
                        return this.TexturaSegunPieza(pieza);
                    case Game1.tiposDeAtaque.Rocas:
                        pieza.tipoPieza = Pieza.tiposDePieza.RocaNormal;
                        return this.TexturaSegunPieza(pieza);
                    case Game1.tiposDeAtaque.RocasCongeladas:
                        pieza.tipoPieza = Pieza.tiposDePieza.RocaHielo;
                        return this.TexturaSegunPieza(pieza);
                    case Game1.tiposDeAtaque.RelojBomba:
                        // Bomb icon uses the last frame, index 8, the same fixed frame
                        // TexturaSegunPiezaHelper uses.
                        return Game1.texturaRelojBomba[8];
                    default:
                        // Any attack type not listed here throws.
                        throw new Exception("tipoJuego no programado");
                }
            }

            /// <summary>
            /// Character icon for the scoreboards; the array index does not follow the enum order
            /// (pacifista 4, gangster 2, cowboy 3), so the mapping is spelled out case by case.
            /// </summary>
            public Texture2D TexturaSegunPersonaje(Game1.Personajes personaje) {
                switch (personaje) {
                    case Game1.Personajes.Cyborg:
                        return Game1.texturaPersonajeEnMarcadores[0]; //0 = cyborg
                    case Game1.Personajes.Ninja:
                        return Game1.texturaPersonajeEnMarcadores[1]; //1 = ninja
                    case Game1.Personajes.Pacifista:
                        return Game1.texturaPersonajeEnMarcadores[4];  //4 = pacifista
                    case Game1.Personajes.Cowboy:
                        return Game1.texturaPersonajeEnMarcadores[3]; //3 = cowboy
                    case Game1.Personajes.Gangster:
                        return Game1.texturaPersonajeEnMarcadores[2]; //2 = gangster
                    case Game1.Personajes.Pirata:
                        return Game1.texturaPersonajeEnMarcadores[5]; //5 = pirata
                    case Game1.Personajes.Custom:
                    default:
                        // Custom and any unlisted character share index 6.
                        return Game1.texturaPersonajeEnMarcadores[6]; //6 = indeterminado
                }
            }

            /// <summary>
            /// Game-mode icon picked by the enum's integer value, so the array must list icons in
            /// exactly the enum's order; a value past the array length throws.
            /// </summary>
            public Texture2D TexturaSegunTipoDeJuego(Game1.tiposDeJuego tipoJuego) {

                //en el array de texturas cada textura ocupa la posicion del elemento del enum
                int indice = (int)tipoJuego;

                return Game1.texturasTiposDeJuego[indice];

            }

            /// <summary>
            /// Turns an offset inside a 352-px-wide scoreboard area into a drawing coordinate;
            /// right justification mirrors the X offset within that width. An offset X of 50 on the
            /// right becomes 352 - 50 = 302 before coordenadaGrafica is added.
            /// </summary>
            public Vector2 justificaCoordenada(Marcadores.Justificacion justificacion, Vector2 posicionCentral, Vector2 coordenadaGrafica) {
                Vector2 coordenadaOrigenDibujado;

                if (justificacion == Marcadores.Justificacion.Derecha) {
                    // Only X is mirrored; Y is kept for both justifications.
                    posicionCentral.X = 352f - posicionCentral.X;
                }

                // Adds the (possibly mirrored) offset to the scoreboard's graphic origin.
                coordenadaOrigenDibujado = coordenadaGrafica + posicionCentral;

                return coordenadaOrigenDibujado;
            }

            /// <summary>
            /// Fixed colour per controller slot, with white for any value outside the four players.
            /// </summary>
            public Color ColorSegunJugador(PlayerIndex jugador) {
                Color color;
                switch (jugador) {
                    case PlayerIndex.One: color = Color.Lime; break;
                    case PlayerIndex.Two: color = Color.OrangeRed; break;
                    case PlayerIndex.Three: color = Color.Blue; break;
                    case PlayerIndex.Four: color = Color.Yellow; break;
                    default: color = Color.White; break;
                }
                return color;

            }

            /// <summary>
            /// Cursor texture for each cursor size; unknown kinds fall back to the indeterminate
            /// character icon at index 6.
            /// </summary>
            public Texture2D TexturaSegunCursor(Cursor.tiposDeCursor cursor) {
                switch(cursor) {
                    case Cursor.tiposDeCursor.UnBloque:
                        return Game1.cursorUnBloque;
                    case Cursor.tiposDeCursor.DosBloques:
                        return Game1.cursorDosBloques;
                    case Cursor.tiposDeCursor.CuatroBloques:
                        return Game1.cursorCuatroBloques;
                    case Cursor.tiposDeCursor.SeisBloques:
                        return Game1.cursorSeisBloques;
                    case Cursor.tiposDeCursor.UnBloqueMovil:
                        return Game1.cursorUnBloqueMovil;

                    default: 
                        // Index 6 of the character icon array is the same fallback
                        // TexturaSegunPersonaje uses.
                        return Game1.texturaPersonajeEnMarcadores[6]; //6 = indeterminado
                }
            }

            /// <summary>
            /// Glow texture matching each cursor kind, with the same index 6 fallback.
            /// </summary>
            public Texture2D TexturaAuraSegunCursor(Cursor.tiposDeCursor cursor) {
                switch(cursor) {
                    case Cursor.tiposDeCursor.UnBloque:
                        return Game1.auraCursorUnBloque;
                    case Cursor.tiposDeCursor.DosBloques:
                        return Game1.auraCursorDosBloques;
                    case Cursor.tiposDeCursor.CuatroBloques:
                        return Game1.auraCursorCuatroBloques;
                    case Cursor.tiposDeCursor.SeisBloques:
                        return Game1.auraCursorSeisBloques;
                    case Cursor.tiposDeCursor.UnBloqueMovil:
                        return Game1.auraCursorUnBloqueMovil;
                    default:
                        return Game1.texturaPersonajeEnMarcadores[6]; //6 = indeterminado    
                }
            }

            /// <summary>
            /// Localized name for each cursor kind from the Strings resources; unknown kinds throw.
            /// </summary>
            public string TextoSegunTipoCursor(Cursor.tiposDeCursor tipoCursor) {
                switch(tipoCursor) {
                    case Cursor.tiposDeCursor.CuatroBloques:
                        return Strings.cuatroBloques;
                    case Cursor.tiposDeCursor.DosBloques:
                        return Strings.dosBloques;
                    case Cursor.tiposDeCursor.SeisBloques:
                        return Strings.seisBloques;
                    case Cursor.tiposDeCursor.UnBloque:
                        return Strings.unBloque;
                    case Cursor.tiposDeCursor.UnBloqueMovil:
                        return Strings.unBloqueMovil;
                    default:
                        throw new Exception("Bloque no implementado");
                }
            }

            /// <summary>
            /// Localized name for each game mode; unlisted modes throw.
            /// </summary>
            public string TextoSegunTipoJuego(Game1.tiposDeJuego tipoJuego) {
                switch (tipoJuego) {
                    case Game1.tiposDeJuego.CincoConectadas:
                        return Strings.cincoConectadas;
                    case Game1.tiposDeJuego.CincoEnLinea:
                        return Strings.cincoEnLinea;
                    case Game1.tiposDeJuego.CuatroConectadas:
                        return Strings.cuatroConectadas;
                    case Game1.tiposDeJuego.CuatroEnLinea:
                        return Strings.cuatroEnLinea;
                    case Game1.tiposDeJuego.DosConnectadas:
                        return Strings.dosConectadas;
                    case Game1.tiposDeJuego.DosPorDos:
                        return Strings.dosPorDos;
                    case Game1.tiposDeJuego.SeisEnLinea:
                        return Strings.seisEnLinea;
                    case Game1.tiposDeJuego.TresConectadas:
                        return Strings.tresConectadas;
                    case Game1.tiposDeJuego.TresEnLinea:
                        return Strings.tresEnLinea;
                    default:
                        throw new Exception("tipo de juego no implementado");
                }
            }

            /// <summary>
            /// Localized name for each attack; RelojBomba has no case here and so throws, and the
            /// grey-piece attack uses the piezasNormales string.
            /// </summary>
            public string TextoSegunAtaque(Game1.tiposDeAtaque tipoAtaque) {
                switch (tipoAtaque) {
                    case Game1.tiposDeAtaque.Diamante:
                        return Strings.diamantes;
                    case Game1.tiposDeAtaque.PiezasEncapsuladas:
                        return Strings.piezasEncapsuladas;
                    case Game1.tiposDeAtaque.PiezasGrises:
                        return Strings.piezasNormales;
                    case Game1.tiposDeAtaque.PiezasTemporizadas:
                        return Strings.piezasTemporizadas;
                    case Game1.tiposDeAtaque.Rocas:
                        return Strings.rocas;
                    case Game1.tiposDeAtaque.RocasCongeladas:
                        return Strings.rocasCongeladas;
                    default:
                        throw new Exception("ataque no implementado");
                }
            }

            /// <summary>
            /// Launches the piece in cell (x, y) as a single particle from the cell's on-screen
            /// centre, going up at a random angle, so it looks knocked out of the board; empty
            /// cells launch nothing.
            /// </summary>
            public void LanzaPiezaFueraDelPanel(int x, int y, PanelDePiezas panel) {
                //creamos las variables para las partículas generadas por la explosión
                Vector2 pos = new Vector2(panel.coordenadaGraficaDelPanel.X + Game1.ANCHO_CASILLA * x + ((float)Game1.ANCHO_CASILLA / 2), panel.coordenadaGraficaDelPanel.Y + Game1.ANCHO_CASILLA * y - panel.escrolVertical + ((float)Game1.ANCHO_CASILLA / 2));
                // Random integer from -135 to -46, since the upper bound of Next is exclusive.
                float ang = ran.Next(-135, -45);
                // Fixed launch speed of 10 with no acceleration.
                float vel = 10;
                float acel = 0;

                // Lifetime value passed straight to the particle system.
                int vida = 240;

                int angGiro = 0;
                // Next(5) gives 0..4, so the spin is -0.1, -0.05, 0, 0.05 or 0.1.
                float velGiro = ran.Next(5) / 20f - 0.1f;

                float esc = 1;

                // 0.0006 × 250000 = 150, so the vector is (0, 150).
                Vector2 imp = new Vector2(0, 0.0006f * 250000);

                Texture2D textura;
                // Bombs use their remaining-time frame, as when drawn on the board.
                if (panel.casillas[x, y].tipoPieza == Pieza.tiposDePieza.RelojBomba) {//seleccionamos la textura
                    textura = this.TexturaSegunPiezaReloj(panel.casillas[x, y]);
                } else {
                    textura = this.TexturaSegunPieza(panel.casillas[x, y]);
                }

                //lanzamos partícula
                if (panel.casillas[x, y].tipoPieza != Pieza.tiposDePieza.Vacio) {
                    // Full white tint keeps the piece's own colours; the two trailing flags are
                    // passed as false and true.
                    panel.sistemaDeParticulas.creaParticulas(pos, acel, vel, ang, vida, angGiro, velGiro, esc, imp, textura, Color.White, false, true);
                }
            }

            /// <summary>
            /// Emits an 8x8 grid of 64 grey smoke particles over cell (x, y), each with random
            /// direction, speed, life, spin and size, so the cell bursts into a cloud.
            /// </summary>
            public void CreaExplosionHumo(int x, int y, SistemaDeParticulas sistemaDeParticulas, PanelDePiezas panel) {
                // i steps rows and j steps columns, 6 px apart, so the grid covers offsets 0 to 42
                // px from the cell's top-left.
                for (int i = 0; i < 8; i++) {
                    for (int j = 0; j < 8; j++) {
                        // Cell top-left on screen plus the grid offset, with the panel's vertical
                        // scroll subtracted.
                        Vector2 pos = new Vector2(panel.coordenadaGraficaDelPanel.X + Game1.ANCHO_CASILLA * x + j * 6, panel.coordenadaGraficaDelPanel.Y + Game1.ANCHO_CASILLA * y - panel.escrolVertical + i * 6);
                        // Any whole direction 0..359.
                        float ang = ran.Next(0, 360);
                        // Speed in 0..5 (5 excluded), slowed by the negative acceleration below.
                        float vel = (float)ran.NextDouble() * 5;
                        float acel = -0.1f;
                        // Lifetime 30..59 frames, so the puffs vanish at different times.
                        int vida = ran.Next(30, 60);
                        int angGiro = ran.Next(0, 360);
                        // Next(5) gives a spin speed of 0 to 0.2.
                        float velGiro = ran.Next(5) / 20f;
                        // Next(10) / 15 gives sizes from 0 up to 0.6 in steps of one fifteenth.
                        float esc = ran.Next(10) / 15f;
                        // Same impulse for every puff.
                        Vector2 imp = new Vector2(1, -2);

                        // Uses the shared smoke texture in dark grey; the two trailing flags are
                        // both false.
                        sistemaDeParticulas.creaParticulas(pos, acel, vel, ang, vida, angGiro, velGiro, esc, imp, Game1.bolaDeHumo, new Color(80, 80, 80), false, false);

                    }

                }


            }

            /// <summary>
            /// Builds a fresh piece representing an attack, with the extra fields each attack
            /// needs: bombs start at time 9, grey attacks are green pieces with grey counter 1, and
            /// timed attacks start at count 1.
            /// </summary>
            public Pieza PiezaSegunAtaque(Game1.tiposDeAtaque ataque) {
                Pieza pieza = new Pieza();

                switch (ataque) {
                    case Game1.tiposDeAtaque.RelojBomba:
                        pieza.tipoPieza = Pieza.tiposDePieza.RelojBomba;
                        // A time of 9 is beyond the frames TexturaSegunPiezaReloj can show, so it
                        // displays the index 8 frame until the time drops below 8.
                        pieza.tiempoRelojBomba = 9;
                        break;
                    case Game1.tiposDeAtaque.Diamante:
                        pieza.tipoPieza = Pieza.tiposDePieza.Diamante;
                        break;
                    case Game1.tiposDeAtaque.PiezasEncapsuladas:
                        pieza.tipoPieza = Pieza.tiposDePieza.VerdeEncapsulada;
                        break;
                    case Game1.tiposDeAtaque.PiezasGrises:
                        pieza.tipoPieza = Pieza.tiposDePieza.Verde;
                        // A grey counter above 0 makes TexturaSegunPieza return the grey texture
                        // whatever the colour.
                        pieza.contadorPiezaGris = 1;
                        break;
                    case Game1.tiposDeAtaque.PiezasTemporizadas:
                        pieza.tipoPieza = Pieza.tiposDePieza.VerdeTemporizada;
                        // With count 1, the disappear animation in DibujaPieza reveals the plain
                        // piece instead of a smaller count.
                        pieza.numeroDePiezaTemporizada = 1;
                        break;
                    case Game1.tiposDeAtaque.Rocas:
                        pieza.tipoPieza = Pieza.tiposDePieza.RocaNormal;
                        break;
                    case Game1.tiposDeAtaque.RocasCongeladas:
                        pieza.tipoPieza = Pieza.tiposDePieza.RocaHielo;
                        break;
                    default:
                        // Unlisted attack types throw with the type name in the message.
                        throw new Exception("tipo de ataque no programado " + ataque.ToString());
                }

                return pieza;
            }

            /// <summary>
            /// Left/right choice nested in this class; justificaCoordenada takes
            /// Marcadores.Justificacion instead.
            /// </summary>
            public enum Justificacion {
                Izquierda,
                Derecha
            }
        }
}
