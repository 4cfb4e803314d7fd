/*
 * Tests the login, profile storage, Help and options entries, the buy entry and quitting, moving
 * through the menus with pad One. Fichero builds the statistics file path from the data directory
 * and the signed-in gamertag. The path matches the storage device's layout of data folder,
 * gamertag, then the title's container. Because of that, tests can edit or read the saved XML
 * directly while the game runs.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Pantallas.pantallasAyuda;
using Another_Puzzle_LIVE.Pantallas.PantallasDeMenu;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Another_Puzzle_LIVE.Tests
{
    public partial class JuegoTests
    {
        // Entries of the main menu and of Help and options.
        const int ayudaYOpciones = 2, comprar = 3, salir = 4;
        /// <summary>
        /// Index 2 of Help and options is absent here; the demonstration test chooses it by number.
        /// </summary>
        const int estadisticas = 0, comoJugar = 1, opciones = 3, almacenamiento = 4, creditos = 5;

        /// <summary>Pad One's statistics, in the folder of its gamer.</summary>
        string Fichero
        {
            get
            {
                // The gamertag is read on the game thread because the profile manager belongs to
                // it.
                string gamertag = juego.EnJuego(() => Game1.profileManager.ProfileMenus.gamer.Gamertag);
                return Path.Combine(Environment.GetEnvironmentVariable("PUZZLE_DATA_DIR"), gamertag, "GarvaTec Puzzle", "estadisticas.sav");
            }
        }

        void AAyudaYOpciones()
        {
            juego.AlMenuPrincipal();
            juego.Elige(ayudaYOpciones);
            juego.Activa<PantallaMenuAyudaOpciones>();
        }

        [Fact]
        public void StartEnElLoginIniciaSesionYLlegaAlMenuPrincipal()
        {
            juego.AlMenuPrincipal();
            juego.EnJuego(() =>
            {
                Assert.Equal(PlayerIndex.One, Game1.profileManager.PlayerIndexMenu);
                Assert.Equal(PlayerIndex.One, Game1.profileManager.ProfileMenus.gamer.PlayerIndex);
                return 0;
            });
        }

        [Fact]
        public void ElPerfilGuardaSusEstadisticasYLasVuelveACargarDelAlmacenamiento()
        {
            juego.AlMenuPrincipal();
            // The save file exists only once the profile has finished setting up its storage.
            juego.Espera(() => Game1.profileManager.ProfileMenus.inicializado, "the profile's storage");
            Assert.True(File.Exists(Fichero));

            // The record is rewritten in the file behind the game's back, so a value of 4321 can
            // only come from loading the file again.
            File.WriteAllText(Fichero, Regex.Replace(File.ReadAllText(Fichero), "<record>[0-9]+</record>", "<record>4321</record>"));
            AAyudaYOpciones();
            // The storage entry of Help and options makes the profile load its statistics again.
            juego.Elige(almacenamiento);
            juego.Espera(() => Game1.profileManager.ProfileMenus.Estadisticas.record == 4321, "the statistics loaded again");

            // A second signed-in profile, set up as a pad that joins a game, saves and loads its
            // own statistics, not pad One's.
            Profile uno = juego.EnJuego(() => Game1.profileManager.GetProfile(PlayerIndex.One));
            SignedInGamer invitado = Invitado();
            Profile dos = juego.EnJuego(() =>
            {
                Profile perfil = Game1.profileManager.GetProfile(invitado);
                // The guest's profile is set up only when it is not already, as it would be when
                // it joins a game.
                if (!perfil.inicializado) perfil.Inicializa();
                return perfil;
            });
            juego.Espera(() => dos.inicializado, "pad Two's storage");
            int[] records = juego.EnJuego(() =>
            {
                uno.Estadisticas.record = 1111;
                uno.DoSaveGame();
                dos.Estadisticas.record = 2222;
                dos.DoSaveGame();
                uno.DoLoadGame();
                dos.DoLoadGame();
                return new[] { uno.Estadisticas.record, dos.Estadisticas.record };
            });
            // Each profile saved its own value and loaded it back unchanged: 1111 and 2222. Had
            // both written to the same file, the last save would have shown up in both.
            Assert.Equal(new[] { 1111, 2222 }, records);
            // Their saving and loading messages go before the next test changes screens.
            juego.SinMensajes();
        }

        [Fact]
        public void LasEstadisticasDelJugadorMuestranLasDelPerfil()
        {
            AAyudaYOpciones();
            juego.Elige(estadisticas);
            PantallaEstadisticasUnJugador pantalla = juego.Activa<PantallaEstadisticasUnJugador>();
            // The statistics screen shows the profile's own Estadisticas object, not a copy.
            Assert.Same(juego.EnJuego(() => Game1.profileManager.ProfileMenus.Estadisticas), Juego.Campo<Estadisticas>(pantalla, "estadisticasJugador"));
            juego.Pulsa(PlayerIndex.One, Buttons.B);
            juego.Activa<PantallaMenuAyudaOpciones>();
        }

        [Fact]
        public void ComoJugarPasaCincoPaginasConAYVuelveAtrasConB()
        {
            AAyudaYOpciones();
            juego.Elige(comoJugar);
            juego.Activa<PantallaAyuda>();
            juego.Pulsa(PlayerIndex.One, Buttons.A);
            // Page 2 is recognised as a help screen that is active while it is the only screen in
            // the manager's list.
            juego.Espera(() => Game1.gestorPantallas.ListaPantallas.Exists(p => p is PantallaAyuda && p.estadoPantalla == Pantalla.EstadosPantalla.Activo && p.gestorPantallas.ListaPantallas.Count == 1), "page 2");
            // B returns from page 2 to the first page.
            juego.Pulsa(PlayerIndex.One, Buttons.B);
            juego.Activa<PantallaAyuda>();
            for (int pagina = 1; pagina <= 5; pagina++)
            {
                // The loop starts on page 1. Each of the first four A presses turns a page, and
                // the help menu must not have come back yet.
                Assert.False(juego.EnJuego(() => Game1.gestorPantallas.ListaPantallas.Exists(p => p is PantallaMenuAyudaOpciones)), "left after " + pagina);
                juego.Activa<PantallaAyuda>();
                juego.Pulsa(PlayerIndex.One, Buttons.A);
                juego.Fotogramas(5);
            }
            // The fifth A, on the last page, returns to Help and options.
            juego.Activa<PantallaMenuAyudaOpciones>();
        }

        [Fact]
        public void LasOpcionesCambianElVolumenYSeGuardanConB()
        {
            AAyudaYOpciones();
            juego.Elige(opciones);
            juego.Activa<PantallaMenuOpciones>();
            int antes = juego.EnJuego(() => Game1.profileManager.ProfileMenus.Estadisticas.volumenFX);
            juego.Pulsa(PlayerIndex.One, Buttons.DPadLeft);
            int despues = juego.EnJuego(() => Game1.profileManager.ProfileMenus.Estadisticas.volumenFX);
            // DPadLeft lowers the effects volume by 10 and wraps from 0 to 100: 50 gives 40, 0
            // gives 100.
            Assert.Equal(antes == 0 ? 100 : antes - 10, despues);
            juego.Pulsa(PlayerIndex.One, Buttons.B);
            juego.Activa<PantallaMenuAyudaOpciones>();
            // Leaving the options with B writes the new volume into the statistics file.
            Assert.Contains("<volumenFX>" + despues + "</volumenFX>", File.ReadAllText(Fichero));
        }

        [Fact]
        public void LosCreditosSalenTrasLaPresentacionYVuelvenConA()
        {
            AAyudaYOpciones();
            juego.Elige(creditos);
            // The credits are shown only after the splash screen has run again.
            juego.Activa<PantallaCalralia>();
            juego.Activa<PantallaCreditos>();
            juego.Pulsa(PlayerIndex.One, Buttons.A);
            juego.Activa<PantallaMenuAyudaOpciones>();
        }

        [Fact]
        public void ComprarDejaElJuegoEnPruebaYSoloUnaCompraQuitaLaEntrada()
        {
            juego.AlMenuPrincipal();
            juego.Elige(comprar);
            juego.Fotogramas(10);
            // Choosing Buy leaves the game in trial mode, and the main menu keeps its buy entry.
            Assert.True(Guide.IsTrialMode);
            Assert.Contains(Strings.comprarJuego, Juego.Campo<System.Collections.Generic.List<string>>(juego.Activa<PantallaMenuPrincipal>(), "textosMenu"));

            // Marking the game bought makes the main menu drop the entry. The flag is cleared in
            // finally so that later tests run in trial again.
            Guide.comprado = true;
            try
            {
                juego.Espera(() => Game1.gestorPantallas.ListaPantallas.Exists(p => p is PantallaMenuPrincipal m
                    && m.estadoPantalla == Pantalla.EstadosPantalla.Activo && !Juego.Campo<System.Collections.Generic.List<string>>(m, "textosMenu").Contains(Strings.comprarJuego)), "the menu without the buy entry");
            }
            finally
            {
                Guide.comprado = false;
            }
        }

        [Fact]
        [Trait("Orden", "Ultimo")]
        public void SalirDelJuegoCierraElPrograma()
        {
            juego.AlMenuPrincipal();
            juego.Elige(salir);
            // The Exit entry has to end the game's run loop by itself; Termina waits up to 20
            // seconds for the game thread to finish.
            Assert.True(juego.Termina(), "the game did not exit");
        }
    }
}
