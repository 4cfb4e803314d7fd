using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Utils;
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
            Assert.Equal(new[] { typeof(PantallaCalralia) }, juego.PrimerasPantallas);
            juego.Espera(() => !(Game1.gestorPantallas.ListaPantallas[0] is PantallaCalralia), "the splash to hand on");
            Assert.True(juego.BrilloSplash > 0, "the splash drew nothing");
        }

        [Fact]
        [Trait("Orden", "Primero")]
        public void TrasLaCargaLlegaAlLoginConContenidoYMusica()
        {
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
                return 0;
            });
        }
    }
}
