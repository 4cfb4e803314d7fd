using System.Reflection;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Another_Puzzle_LIVE.Tests
{
    [Collection("Juego")]
    public class ArranqueTests
    {
        readonly Juego juego;

        public ArranqueTests(Juego juego)
        {
            this.juego = juego;
        }

        [Fact]
        public void ElPrimerFotogramaEsLaPantallaDePresentacion()
        {
            Assert.Equal(new[] { typeof(PantallaCalralia) }, juego.PrimerasPantallas);
            juego.Espera(() => !(Game1.gestorPantallas.ListaPantallas[0] is PantallaCalralia), "the splash to hand on");
            Assert.True(juego.BrilloSplash > 0, "the splash drew nothing");
        }

        [Fact]
        public void TrasLaCargaLlegaAlLoginConContenidoYMusica()
        {
            juego.Espera(() => Game1.gestorPantallas.ListaPantallas.Exists(p => p is PantallaLogin), "the login screen");
            juego.EnJuego(() =>
            {
                Assert.NotNull(Game1.fuenteCartelicos);
                Assert.NotNull(Game1.texturaPiezas[5]);
                Assert.NotNull(Game1.aceleraFrenaRapida);
                Cue musica = (Cue)typeof(ReproductorMusica).GetField("cueActual", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game1.reproductorMusica);
                Assert.Equal("musicaMenus", musica.Name);
                Assert.True(musica.IsPlaying);
                Assert.DoesNotContain(Game1.gestorPantallas.ListaPantallas, p => p is PantallaMensaje);
                return 0;
            });
        }
    }
}
