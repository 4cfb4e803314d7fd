/*
 * Runs the game's start-up, its on-screen messages and, across the partial class, its menus and
 * arcade modes, on the single game that the "Juego" collection fixture shares. The orderer puts
 * the two Primero tests first, because they watch the splash and the loading happen. Later tests
 * reach their screens through the main menu and each leaves a known screen behind.
 */
using System.Linq;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Another_Puzzle_LIVE.Tests
{
    /// <summary>
    /// The jobs, driven through one running game; a partial class, so that the quit test runs last.
    /// </summary>
    [Collection("Juego")]
    [TestCaseOrderer("Another_Puzzle_LIVE.Tests.OrdenTests", "Another_Puzzle_LIVE.Tests")]
    public partial class JuegoTests
    {
        readonly Juego juego;

        public JuegoTests(Juego juego)
        {
            this.juego = juego;
        }

        [Fact]
        [Trait("Orden", "Primero")]
        public void ElPrimerFotogramaEsLaPantallaDePresentacion()
        {
            // The probe records the screen list on the first frame drawn, and at that point only
            // the splash is in it.
            Assert.Equal(new[] { typeof(PantallaCalralia) }, juego.PrimerasPantallas);
            juego.Espera(() => !(Game1.gestorPantallas.ListaPantallas[0] is PantallaCalralia), "the splash to hand on");
            // While the splash was the only screen, the probe kept the brightest centre pixel; a
            // value above zero means the splash drew something there.
            Assert.True(juego.BrilloSplash > 0, "the splash drew nothing");
        }

        [Fact]
        [Trait("Orden", "Primero")]
        public void TrasLaCargaLlegaAlLoginConContenidoYMusica()
        {
            // The login screen marks the end of the loading, so content and music are checked only
            // after it appears.
            juego.Espera(() => Game1.gestorPantallas.ListaPantallas.Exists(p => p is PantallaLogin), "the login screen");
            juego.EnJuego(() =>
            {
                Assert.NotNull(Game1.fuenteCartelicos);
                Assert.NotNull(Game1.texturaPiezas[5]);
                Assert.NotNull(Game1.aceleraFrenaRapida);
                Cue musica = Juego.Campo<Cue>(Game1.reproductorMusica, "cueActual");
                Assert.Equal("musicaMenus", musica.Name);
                Assert.True(musica.IsPlaying);
                Assert.DoesNotContain(Game1.gestorPantallas.ListaPantallas, p => p is PantallaMensaje);
                // Every phrase of the announcer has its cue.
                foreach (VozRobot.FrasesRobot frase in System.Enum.GetValues(typeof(VozRobot.FrasesRobot)))
                    Game1.vozRobot.ReproduceFrase(frase);
                // Any phrase without a cue would throw on the game thread, and EnJuego passes that
                // exception on to this test.
                return 0;
            });
        }

        [Fact]
        public void UnMensajeEnPantallaDejaVerElFondoEntreSusLetras()
        {
            juego.AlMenuPrincipal();
            juego.SinMensajes();
            PantallaMensaje mensaje = juego.EnJuego(() =>
            {
                // Ten wide capital letters give a box with plenty of glyph coverage.
                Game1.MensajeEnPantalla("OOOOOOOOOO", Color.White, 300);
                return Game1.gestorPantallas.ListaPantallas.OfType<PantallaMensaje>().Single();
            });
            juego.Espera(() => mensaje.estadoPantalla == Pantalla.EstadosPantalla.Activo, "the message");
            // Sixty frames let the message finish fading in before its pixels are read.
            juego.Fotogramas(60);
            Rectangle zona = juego.EnJuego(() =>
            {
                Vector2 origen = Juego.Campo<Vector2>(mensaje, "coordenada");
                // The text box is the font's measure of the message scaled by the message's own
                // escala, starting at its coordenada.
                Vector2 tamaño = Game1.fuenteCartelicos.MeasureString(mensaje.mensaje) * Juego.Campo<Vector2>(mensaje, "escala");
                return new Rectangle((int)origen.X, (int)origen.Y, (int)tamaño.X, (int)tamaño.Y);
            });
            // The letters light part of the text's box; glyphs blended as premultiplied light all of it.
            Color[] pixeles = juego.Captura(zona);
            int claros = pixeles.Count(c => c.R > 200 && c.G > 200 && c.B > 200);
            // At least one near-white pixel shows that letters were drawn. No more than a third
            // shows that the gaps between letters still let the background through.
            Assert.InRange(claros, 1, pixeles.Length / 3);
        }

        [Fact]
        public void UnMensajeQueSeVaAntesNoBajaLosQueTieneDebajo()
        {
            // Away from the main menu, which starts the demonstration when left idle.
            AAyudaYOpciones();
            juego.SinMensajes();
            PantallaMensaje[] mensajes = juego.EnJuego(() =>
            {
                Game1.MensajeEnPantalla("Abajo", Color.White, 60);
                // The upper message is shorter-lived than the one under it, so it leaves first.
                Game1.MensajeEnPantalla("Arriba", Color.White, 10);
                return new[] { "Abajo", "Arriba" }.Select(texto => Game1.gestorPantallas.ListaPantallas.OfType<PantallaMensaje>().Single(m => m.mensaje == texto)).ToArray();
            });
            // The lower message's row is read through its renglon object's own renglon field.
            System.Func<int> fila = () => Juego.Campo<int>(Juego.Campo<object>(mensajes[0], "renglon"), "renglon");
            int antes = juego.EnJuego(fila);
            juego.Espera(() => !Game1.gestorPantallas.ListaPantallas.Contains(mensajes[1]), "the upper message to go");
            // The lower message keeps its row after the upper one goes.
            Assert.Equal(antes, juego.EnJuego(fila));
        }
    }
}
