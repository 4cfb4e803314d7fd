/*
 * Runs a two-player match over an XNA network session, with the local game on the left panel and
 * the remote one on the right. The constructor subscribes to the session's GameEnded event and
 * replaces every gamer tag of type PtoEncuentroRed with a JuegoEnRed built from it. Each
 * PantallaActiva call updates local games and sends their state, pumps the session, feeds received
 * packets to the sender's JuegoEnRed and settles the winner. Once the local panel is finished the
 * host ends the game after a delay, and GameEnded leads to FinDelJuego, which opens the two-player
 * statistics screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Another_Puzzle_LIVE.Juego;
using Another_Puzzle_LIVE.Utils;
using Another_Puzzle_LIVE.Network;
using Another_Puzzle_LIVE;


namespace Another_Puzzle_LIVE.Pantallas
{
    public class PantallaJuegoMultiNetwork : Pantalla2Paneles
    {
        private Texture2D fotoLocal;
        private Texture2D fotoRemota;
        /// <summary>
        /// Both are set during PantallaActiva, the local game in the LocalGamers loop and the
        /// remote one from the last packet received, and they stay null until then.
        /// </summary>
        private JuegoEnRed juegoEnRedJugador;
        private JuegoEnRed juegoEnRedEnemigo;
        private PlayerIndex playerIndexJugadorLocal;
        private int contadorFotogramas = 0;

        public Texture2D FotoLocal
        {
            get { return fotoLocal; }
        }

        public Texture2D FotoRemota
        {
            get { return fotoRemota; }
        }

        private PacketReader packetReader = new PacketReader();
        private DrawHelper drawHelper = Game1.drawHelper;
        private NetworkHelper networkHelper = Game1.networkHelper;
        /// <summary>
        /// Number of PantallaActiva calls, counted only while the local panel is in GameOver or
        /// Ganador, before the host ends the game.
        /// </summary>
        private int tiempoEspera = 240;

        public PantallaJuegoMultiNetwork(Texture2D fotoLocal, Texture2D fotoRemota, GestorPantallas gestorPantallas)
            : base(gestorPantallas)
        {
            GamerID.LimpiaLista();
            this.fotoLocal = fotoLocal;
            this.fotoRemota = fotoRemota;
            // Se suscribe a los eventos
            Game1.networkHelper.session.GameEnded += FinDelJuego;

            ConstructorHelper();

        }

        private void ConstructorHelper()
        {
            // Inicializa los tag con los juegos en red
            foreach (NetworkGamer tagGamer in Game1.networkHelper.session.AllGamers)
            {
                if (tagGamer.Tag is PtoEncuentroRed)
                {
                    PtoEncuentroRed tag = tagGamer.Tag as PtoEncuentroRed;
                    System.Diagnostics.Trace.WriteLine(tagGamer.Gamertag + " Seed real: " + tag.Seed);
                    // The new JuegoEnRed replaces the tag, so from here on each gamer's Tag is how
                    // the screen finds that gamer's game.
                    tagGamer.Tag = new JuegoEnRed(tagGamer.Tag as PtoEncuentroRed, tagGamer, this);
                }
            }

        }

        public override void PantallaActiva()
        {
            base.PantallaActiva();

            NetworkSession session = networkHelper.session;

            // A missing session, or one left with a single gamer, ends the match. When a session
            // exists, the games and the session are disposed and the handler is removed before the
            // main menu is shown.
            if (session == null || session.AllGamers.Count == 1)
            {
                if (session != null)
                {
                    if (juegoEnRedJugador != null)
                        juegoEnRedJugador.Dispose();
                    if (juegoEnRedEnemigo != null)
                        juegoEnRedEnemigo.Dispose();
                    Game1.networkHelper.session.GameEnded -= FinDelJuego;
                    session.Dispose();
                    Game1.networkHelper.session = null;
                }
                Game1.gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(Game1.gestorPantallas), this);
                return;
            }

            JuegoEnRed juegoEnHuesped;
            foreach (LocalNetworkGamer gamer in networkHelper.session.LocalGamers)
            {
                juegoEnHuesped = gamer.Tag as JuegoEnRed;
                if (juegoEnHuesped != null)
                {
                    juegoEnHuesped.Update();
                    // Local state is advanced and sent before the session Update, and the player
                    // index is kept for the profile lookup in FinDelJuego.
                    juegoEnHuesped.EnviaDatosRed(gamer);
                    juegoEnRedJugador = juegoEnHuesped;
                    playerIndexJugadorLocal = gamer.SignedInGamer.PlayerIndex;
                    if (juegoEnHuesped.EstadoDelPanel == PanelDePiezas.EstadosDelPanel.GameOver ||
                        juegoEnHuesped.EstadoDelPanel == PanelDePiezas.EstadosDelPanel.Ganador)
                        JugadorGameOver();
                }
            }

            networkHelper.session.Update();
            // networkHelper.session is read again instead of the local copy, so if it was set to
            // null during Update the rest of this call is skipped.
            if (networkHelper.session == null)
                return;
            foreach (LocalNetworkGamer gamer in networkHelper.session.LocalGamers)
            {
                // Drains every pending packet into the one reused packetReader. Packets from local
                // gamers are skipped, since their games were updated above.
                while (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    gamer.ReceiveData(packetReader, out sender);
                    if (!sender.IsLocal)
                    {
                        JuegoEnRed juegoEnRed = sender.Tag as JuegoEnRed;
                        if (juegoEnRed != null)
                        {
                            juegoEnRed.RecibeDatosRed(packetReader);
                            juegoEnRedEnemigo = juegoEnRed;

                        }
                    }
                }
            }
            if (juegoEnRedEnemigo != null)
                juegoEnRedEnemigo.Update();

            // If both panels report GameOver in the same call, the first check turns the enemy
            // into Ganador, so the second check no longer fires and the local player keeps
            // GameOver.
            if (juegoEnRedJugador!= null && juegoEnRedEnemigo != null)
            {
                if (juegoEnRedJugador.EstadoDelPanel == PanelDePiezas.EstadosDelPanel.GameOver)
                    juegoEnRedEnemigo.EstadoDelPanel = PanelDePiezas.EstadosDelPanel.Ganador;
                if (juegoEnRedEnemigo.EstadoDelPanel == PanelDePiezas.EstadosDelPanel.GameOver)
                    juegoEnRedJugador.EstadoDelPanel = PanelDePiezas.EstadosDelPanel.Ganador;
            }
        }

        private void JugadorGameOver()
        {
            contadorFotogramas++;
            // The test is strictly greater than, so with tiempoEspera at 240 the host ends the
            // game on the 241st call. Peers that are not host only count and wait for GameEnded.
            if (contadorFotogramas > tiempoEspera)
            {
                if (networkHelper.session.IsHost)
                    networkHelper.session.EndGame();
            }
        }

        private void FinDelJuego(object sender, EventArgs e)
        {
            System.Diagnostics.Trace.WriteLine("FinDelJuego activado");
            // Se desuscribe de los eventos
            Game1.networkHelper.session.GameEnded -= FinDelJuego;
            juegoEnRedJugador.Dispose();
            juegoEnRedEnemigo.Dispose();
            PantallaSeleccionMultiNETWORK pantallaSeleccionMultiNETWORK =
                new PantallaSeleccionMultiNETWORK(false, gestorPantallas);
            PantallaEstadisticasDosJugadores pantallaEstadisticasDosJugadores =
                new PantallaEstadisticasDosJugadores(Game1.profileManager.GetProfile(playerIndexJugadorLocal),
                fotoLocal, null, fotoRemota, gestorPantallas,
                    juegoEnRedJugador.Estadisticas, juegoEnRedEnemigo.Estadisticas, pantallaSeleccionMultiNETWORK);
            gestorPantallas.CambiaPantalla(pantallaEstadisticasDosJugadores, this);
        }

        private void VolverMenuPrincipal(object sender, EventArgs e)
        {
            juegoEnRedJugador.Dispose();
            juegoEnRedEnemigo.Dispose();
            // Se desuscribe de los eventos
            Game1.networkHelper.session.GameEnded -= FinDelJuego;
            networkHelper.session.Dispose();
            networkHelper.session = null;
            gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(gestorPantallas), this);
        }

        public override void Draw()
        {
            base.Draw();

            if (networkHelper.session == null)
                return;

            foreach (NetworkGamer gamer in networkHelper.session.AllGamers)
            {
                JuegoEnRed juegoEnRed = gamer.Tag as JuegoEnRed;
                if (juegoEnRed == null)
                    continue;
                bool local = gamer.IsLocal;
                // Local gamers draw at the panel 0 positions and remote ones at panel 1, using the
                // animated origins so the games slide in with the frames, while the bar origin
                // stays fixed.
                if (local)
                    juegoEnRed.Draw(OrigenPanel0, OrigenMarcadores0, origenBarra[0]);
                else
                    juegoEnRed.Draw(OrigenPanel1, OrigenMarcadores1, origenBarra[1]);
            }
        }

    }
}
