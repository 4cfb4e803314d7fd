/*
 * Drives network play end to end. Helper methods walk the running game's menus to a System Link or
 * LIVE screen and host a lobby there. A second NetworkSession, created in the test process and
 * signed in as pad two, then finds and joins that lobby. Game state is read through juego.EnJuego,
 * and each wait goes through juego.Espera with a label naming what it waits for. The tests check
 * that a full lobby starts a match, that the game returns to the main menu once the client leaves,
 * that the host can leave its lobby through the confirm popup, that an invite from another session
 * is accepted without input, that joining with nothing open is reported, and that a whole board
 * survives the packet round trip.
 */
using System.Linq;
using System.Threading;
using Another_Puzzle_LIVE.Juego.Network;
using Another_Puzzle_LIVE.Pantallas;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace Another_Puzzle_LIVE.Tests
{
    /// <summary>
    /// The running game hosts through its own menus and network code; the other copy is a client
    /// session in this process, joined over loopback as a second running game would.
    /// </summary>
    public partial class JuegoTests
    {
        // Entries of the multiplayer menu and of the LIVE menu.
        const int systemLink = 1, live = 2, unirse = 1, invitar = 2;

        /// <summary>Main menu -> Multiplayer -> the network's menu (System Link or LIVE), active.</summary>
        void AlMenuDeRed(int red)
        {
            juego.AlMenuPrincipal();
            // Entry 1 of the main menu opens the multiplayer menu, which must be active before its
            // own entry is chosen.
            juego.Elige(1);
            juego.Activa<PantallaMenuMultiPlayer>();
            juego.Elige(red);
            // Either network menu class satisfies the wait, so one helper serves both System Link
            // and LIVE; a screen that is listed but not yet Activo does not count.
            juego.Espera(() => Game1.gestorPantallas.ListaPantallas.Exists(p => (p is PantallaMenuMultiPlayerSystemLink || p is PantallaMenuMultiPlayerXboxLive)
                && p.estadoPantalla == Pantalla.EstadosPantalla.Activo), "the network menu");
        }

        /// <summary>The game hosts a session from a multiplayer menu and waits in its lobby.</summary>
        PantallaSeleccionMultiNETWORK Hospeda(int red, int entrada)
        {
            AlMenuDeRed(red);
            // entrada is the menu entry that creates the session: 0 on System Link, and invitar on
            // LIVE in the tests below.
            juego.Elige(entrada);
            return juego.Activa<PantallaSeleccionMultiNETWORK>();
        }

        /// <summary>Pad Two's gamer, signed in on first use: the client side, or a second profile.</summary>
        SignedInGamer Invitado()
        {
            return juego.EnJuego(() =>
            {
                // GetProfile returns null until pad two has signed in, so the sign-in is shown
                // only on the first call and later calls reuse the same profile.
                if (Game1.profileManager.GetProfile(PlayerIndex.Two) == null) Guide.ShowSignIn(1, false);
                return Game1.profileManager.GetProfile(PlayerIndex.Two).gamer;
            });
        }

        /// <summary>
        /// Searches for sessions of the given type as pad two's gamer and requires exactly one to
        /// be found. It joins that session and returns the client only after the game's session
        /// counts both gamers. The search collection is disposed on return, but the joined session
        /// belongs to the caller, who must dispose it.
        /// </summary>
        NetworkSession Une(NetworkSessionType tipo)
        {
            using (AvailableNetworkSessionCollection sesiones = NetworkSession.Find(tipo, new[] { Invitado() }, null))
            {
                Assert.Single(sesiones);
                NetworkSession cliente = NetworkSession.Join(sesiones[0]);
                juego.Espera(() => Game1.networkHelper.session.AllGamers.Count == 2, "the host to see the client");
                return cliente;
            }
        }

        [Fact]
        public void SystemLinkCreaUneEmpiezaConTodosListosYTerminaAlIrseElOtro()
        {
            // Entry 0 of the System Link menu hosts.
            Hospeda(systemLink, 0);
            NetworkSession cliente = Une(NetworkSessionType.SystemLink);
            try
            {
                // The host must see exactly one remote gamer. That gamer must carry the client's
                // gamertag, and its Tag must hold a PtoEncuentroRed.
                NetworkGamer remoto = juego.EnJuego(() => Game1.networkHelper.session.AllGamers.Single(g => !g.IsLocal));
                Assert.Equal(cliente.LocalGamers[0].Gamertag, remoto.Gamertag);
                Assert.IsType<Network.PtoEncuentroRed>(remoto.Tag);

                // The client's lobby packet, as PtoEncuentroRed sends it: its type, the seed,
                // the phase (ready), the character and the speed.
                PacketWriter lobby = new PacketWriter();
                lobby.Write((byte)Network.EnviaPacketTypes.punteroEncuentroRed);
                lobby.Write(-1);
                lobby.Write((byte)2);
                lobby.Write((byte)0);
                lobby.Write((byte)2);
                // ReliableInOrder keeps this packet ahead of any later traffic from the client;
                // IsReady is then set so the session also counts the client as ready.
                cliente.LocalGamers[0].SendData(lobby, SendDataOptions.ReliableInOrder);
                cliente.LocalGamers[0].IsReady = true;
                LocalNetworkGamer anfitrion = juego.EnJuego(() => Game1.networkHelper.session.LocalGamers[0]);
                // The host readies by pressing A on pad one. A press can be lost to a message
                // screen, so up to eight tries, each cleared with SinMensajes and followed by 30
                // frames, stop as soon as the host gamer is ready.
                for (int intento = 0; intento < 8 && !juego.EnJuego(() => anfitrion.IsReady); intento++)
                {
                    juego.SinMensajes();
                    juego.Pulsa(PlayerIndex.One, Buttons.A);
                    juego.Fotogramas(30);
                }
                juego.Espera(() => Game1.networkHelper.session.SessionState == NetworkSessionState.Playing, "the host to start the match");
                juego.Espera(() => Game1.gestorPantallas.ListaPantallas.Exists(p => p is PantallaJuegoMultiNetwork), "the network match");
                // The client session only moves to the new state when its Update is called, so it
                // is pumped once per game frame for up to 50 frames until it also reports Playing.
                for (int i = 0; i < 50 && cliente.SessionState != NetworkSessionState.Playing; i++)
                {
                    cliente.Update();
                    juego.Fotogramas(1);
                }
                Assert.Equal(NetworkSessionState.Playing, cliente.SessionState);
                Assert.True(cliente.LocalGamers[0].IsDataAvailable, "the host sent no board");
            }
            finally
            {
                // Disposing the client is the other player leaving; doing it in finally ends the
                // session even when an assertion above fails.
                cliente.Dispose();
            }
            // With its only opponent gone, the game must come back to the main menu and drop its
            // session.
            juego.Activa<PantallaMenuPrincipal>();
            Assert.Null(juego.EnJuego(() => Game1.networkHelper.session));
        }

        [Fact]
        public void LiveInvitarAUnAmigoCreaLaSesionYElAmigoSeUneAlLobby()
        {
            // The LIVE invite entry creates the session at once, with the game as host.
            Hospeda(live, invitar);
            Assert.True(juego.EnJuego(() => Game1.networkHelper.session.IsHost));
            NetworkSession cliente = Une(NetworkSessionType.PlayerMatch);
            // The friend leaves straight away, and the wait below checks that the host's gamer
            // count falls back to 1.
            cliente.Dispose();
            juego.Espera(() => Game1.networkHelper.session.AllGamers.Count == 1, "the host to see the friend leave");

            juego.SinMensajes();
            // In the lobby, B opens a confirm popup before leaving; A on that popup confirms, and
            // afterwards no session may remain.
            juego.Pulsa(PlayerIndex.One, Buttons.B);
            juego.Activa<PantallaMenuPopUP>();
            juego.Pulsa(PlayerIndex.One, Buttons.A);
            juego.Activa<PantallaMenuPrincipal>();
            Assert.Null(juego.EnJuego(() => Game1.networkHelper.session));
        }

        [Fact]
        public void LaInvitacionDeOtraCopiaSeAceptaSolaYLlevaAlLobbyDelAnfitrion()
        {
            juego.AlMenuPrincipal();
            // Here the test process hosts: a PlayerMatch session for pad two's gamer, with room
            // for two gamers and no private slots, which the running game has to join by itself.
            NetworkSession anfitrion = NetworkSession.Create(NetworkSessionType.PlayerMatch, new[] { Invitado() }, 2, 0, null);
            try
            {
                anfitrion.ajena = true;
                // The invite comes from pad two and no button is pressed in the game, so the game
                // must accept it without input.
                Guide.ShowGameInvite(PlayerIndex.Two, null);
                // The test-side host only processes joins when its Update runs, so it is pumped
                // every 20 ms for up to 500 rounds, about ten seconds, until a second gamer
                // arrives.
                for (int i = 0; i < 500 && anfitrion.AllGamers.Count < 2; i++)
                {
                    anfitrion.Update();
                    Thread.Sleep(20);
                }
                juego.Activa<PantallaSeleccionMultiNETWORK>();
                // The game's lobby must list the test host's gamertag among its gamers.
                Assert.Contains(anfitrion.LocalGamers[0].Gamertag, juego.EnJuego(() => Game1.networkHelper.session.AllGamers.Select(g => g.Gamertag).ToArray()));
            }
            finally
            {
                anfitrion.Dispose();
            }
            // Disposing the host ends the session, after which the game must fall back to the main
            // menu.
            juego.Activa<PantallaMenuPrincipal>();
        }

        [Fact]
        public void UnirseSinSesionAbiertaDiceQueNoHaySesionesYDejaElMenu()
        {
            AlMenuDeRed(systemLink);
            // Joining when no session is hosted must show the sesionesNoEncontradas message.
            juego.Elige(unirse);
            juego.Espera(() => Game1.gestorPantallas.ListaPantallas.OfType<PantallaMensaje>().Any(m => m.mensaje == Strings.sesionesNoEncontradas), "the message");
            // Once the message is dismissed, the System Link menu must be active again with no
            // session left open.
            juego.SinMensajes();
            juego.Activa<PantallaMenuMultiPlayerSystemLink>();
            Assert.Null(juego.EnJuego(() => Game1.networkHelper.session));
        }

        [Fact]
        public void ElPanelEnteroLlegaIgualPorLaRed()
        {
            // Two empty panels are built; origen's 72 cells are then filled so that each sent
            // field varies from cell to cell.
            PanelDePiezas origen = PanelVacio(Game1.tiposDeJuego.TresEnLinea);
            PanelDePiezas destino = PanelVacio(Game1.tiposDeJuego.TresEnLinea);
            juego.EnJuego(() =>
            {
                Pieza.tiposDePieza[] tipos = (Pieza.tiposDePieza[])System.Enum.GetValues(typeof(Pieza.tiposDePieza));
                for (int x = 0; x < 6; x++)
                    for (int y = 0; y < 12; y++)
                    {
                        Pieza pieza = origen.casillas[x, y];
                        // Piece types cycle through the enum in order. For cell (1,3) the index is
                        // 1*12+3 = 15, taken modulo the number of types; the state is (1+3)%7 = 4,
                        // the timed number 3%10 = 3 and the bomb time 1.
                        pieza.tipoPieza = tipos[(x * 12 + y) % tipos.Length];
                        pieza.estadoPieza = (Pieza.estadosDePieza)((x + y) % 7);
                        pieza.numeroDePiezaTemporizada = y % 10;
                        pieza.tiempoRelojBomba = x;
                    }
                // EnviaPanelEntero is private, so it is called by reflection on origen's private
                // sistemaPaquetesRed; the bytes it writes are then taken from that system's
                // packetWriter field.
                SistemaPaquetesRed envia = Juego.Campo<SistemaPaquetesRed>(origen, "sistemaPaquetesRed");
                typeof(SistemaPaquetesRed).GetMethod("EnviaPanelEntero", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(envia, null);
                PacketReader lector = new PacketReader();
                // The written bytes go straight into a reader and on to destino's system, so no
                // session is involved.
                lector.Carga(Juego.Campo<PacketWriter>(envia, "packetWriter").Vacia());
                Juego.Campo<SistemaPaquetesRed>(destino, "sistemaPaquetesRed").RecibeDatosRed(lector);
                // PeekChar returns -1 only at the end of the stream, so the receiver must have
                // consumed every byte the sender wrote.
                Assert.Equal(-1, lector.PeekChar());

                for (int x = 0; x < 6; x++)
                    for (int y = 0; y < 12; y++)
                    {
                        Pieza enviada = origen.casillas[x, y], recibida = destino.casillas[x, y];
                        Assert.Equal(enviada.tipoPieza, recibida.tipoPieza);
                        // For Vacio cells only the type has to match; their other fields are not
                        // compared.
                        if (enviada.tipoPieza == Pieza.tiposDePieza.Vacio) continue;
                        Assert.Equal(enviada.estadoPieza, recibida.estadoPieza);
                        Assert.Equal(enviada.numeroDePiezaTemporizada, recibida.numeroDePiezaTemporizada);
                        Assert.Equal(enviada.tiempoRelojBomba, recibida.tiempoRelojBomba);
                    }
                // EnJuego returns a value, so the block returns 0.
                return 0;
            });
        }
    }
}
