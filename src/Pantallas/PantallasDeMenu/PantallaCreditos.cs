/*
 * Credits screen that scrolls the logo and a paragraph of entries upward by one pixel per update,
 * wrapping after 2800, and returns to the previous screen when any of four controllers presses A
 * or B. When built for the end of the game, it also plays the credits music and fires fireworks
 * across a 1280×720 area. The entries are assembled once in the constructor. Draw offsets the logo
 * and the paragraph by the same scroll value, so they move as one block.
 */
using System;
using Another_Puzzle_LIVE.Juego.Sistemas;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Another_Puzzle_LIVE.Pantallas.PantallasDeMenu
{
    public class PantallaCreditos : PantallaRetornable
    {
        FuegosArtificiales fuegosArtificiales;
        /// <summary>
        /// True for the end-of-game version; it gates the music and the fireworks, while the scroll
        /// runs in both versions.
        /// </summary>
        bool finDeJuego;

        /*gráficos, texto y sonido */
        int desplazamiento;
        Parrafo creditos;

        DrawHelper drawHelper = Game1.drawHelper;
        EntradaHelper entrada = Game1.entrada;
        SpriteBatch spriteBatch = Game1.spriteBatch;

        public PantallaCreditos(bool finDeJuego, Pantalla pantallaRetorno)
            : base(false, false, Game1.gestorPantallas, pantallaRetorno)
        {
            this.finDeJuego = finDeJuego;

            // Bursts fire every 16 updates anywhere within 1280×720, but only while Update runs
            // them, which happens only in the end-of-game version.
            fuegosArtificiales = new FuegosArtificiales(new Rectangle(0, 0, 1280, 720),
                16);

            /* gráficos y sonido */
            SpriteFont miSpriteFont = Game1.fuenteCartelicos;
            Color colorPuesto = Color.Bisque;
            Color colorNormal = Color.White;

            // Centred on x 640. The base transition returns each entry unchanged, so the paragraph
            // gets no fade or slide.
            creditos = new Parrafo(miSpriteFont, new Vector2(640, 720), Menu.JustificacionTexto.Centro,
                new TransicionBase());
            creditos.AñadeEntrada(miSpriteFont, StrCreditos.diseñoProgramaGraficosMusica1, colorPuesto);
            creditos.AñadeEntrada(miSpriteFont, StrCreditos.diseñoProgramaGraficosMusica2, colorPuesto);
            creditos.AñadeEntrada(miSpriteFont, "Mirerel Brinonia", colorNormal);

            creditos.AñadeRenglonBlanco(6);
            creditos.AñadeEntrada(miSpriteFont, StrCreditos.graciasA, colorPuesto);
            creditos.AñadeEntrada(miSpriteFont, "Alex Moreno", colorNormal);
            creditos.AñadeEntrada(miSpriteFont, "Bruno Vidal", colorNormal);
            creditos.AñadeEntrada(miSpriteFont, "Carla Nieto", colorNormal);
            creditos.AñadeEntrada(miSpriteFont, "Diego Ferrer", colorNormal);
            creditos.AñadeEntrada(miSpriteFont, "Elena Prieto", colorNormal);
            creditos.AñadeEntrada(miSpriteFont, "Fabio Lenz", colorNormal);
            creditos.AñadeEntrada(miSpriteFont, "Gema Ortiz", colorNormal);
            creditos.AñadeEntrada(miSpriteFont, "Mental Array Games", colorNormal);
            creditos.AñadeEntrada(miSpriteFont, "Silver Dollar Games", colorNormal);
            creditos.AñadeEntrada(miSpriteFont, "Hugo Sanz", colorNormal);

            creditos.AñadeRenglonBlanco(3);
            creditos.AñadeEntrada(miSpriteFont, StrCreditos.yATodosLosQueParticipan, colorNormal);
            creditos.AñadeEntrada(miSpriteFont, StrCreditos.enLosForosDeXna, colorNormal);

            creditos.AñadeRenglonBlanco(6);
            creditos.AñadeEntrada(miSpriteFont, StrCreditos.agradecimientoEspecial, colorPuesto);
            creditos.AñadeEntrada(miSpriteFont, "Irene Paz", colorNormal);

            creditos.AñadeRenglonBlanco(6);
            creditos.AñadeEntrada(miSpriteFont, "[c] Mirerel Brinonia 2009", colorPuesto);
        }
        public override void Update()
        {
            base.Update();

            // Advances one pixel per update; past 2800 it wraps to 0, so the credits start again
            // from below.
            desplazamiento++;
            if (desplazamiento > 2800)
                desplazamiento = 0;

            if (finDeJuego)
            {
                // Called on every update of the end-of-game version, not once.
                Game1.reproductorMusica.Play(ReproductorMusica.Musicas.musicaCreditos);

                fuegosArtificiales.Update();
            }
        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();

            // Checks controllers One to Four, so A or B on any of them leaves the screen.
            for (int i = 0; i < 4; i++)
            {
                PlayerIndex miIndice = (PlayerIndex)i;
                if (entrada.A(miIndice) || entrada.B(miIndice))
                {
                    RetornaALaPantallaAnterior();
                }
            }
        }

        public override void Draw()
        {
           
            base.Draw();

            drawHelper.DibujaFondoMulticolor(TransicionNormalizada);

            // SistemaDeParticulas.Draw ends and restarts the batch itself, so it needs the batch
            // already begun here, and it leaves the batch open in AlphaBlend for this End.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            fuegosArtificiales.Draw(spriteBatch);
            spriteBatch.End();

            // The logo starts at y 870, below the 720-high screen, and the paragraph at 1272, so
            // the paragraph always sits 402 pixels under the logo as both rise.
            drawHelper.DibujaLogo(TransicionNormalizada, 1.0f, new Vector2(640f, 870f - desplazamiento));
            creditos.Draw(new Vector2(640, 1272 - desplazamiento), TransicionNormalizada, estadoPantalla);

        }
    }
}
