/*
 * Runs the online lobby for a two-player network match: each frame it sends local selection state,
 * reads packets from the remote side and feeds them into the PtoEncuentroRed object kept in each
 * gamer's Tag, then draws both panels from those objects. The host draws a random seed once and
 * stamps it into every gamer's Tag each frame. When the host sees two ready gamers it starts the
 * game, and once the session reports Playing the screen hands off to a versus presentation
 * followed by the network match. If the session is gone, the screen falls back to the main menu.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Another_Puzzle_LIVE.Network;
using Another_Puzzle_LIVE.Pantallas;
using Another_Puzzle_LIVE.Pantallas.PantallasDeSeleccionPersonaje;
using Another_Puzzle_LIVE.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;

namespace Another_Puzzle_LIVE
{
    public class PantallaSeleccionMultiNETWORK : Pantalla2Paneles
    {
        /// <summary>
        /// When true, the friend-invite dialog is opened once, on the first lobby frame that
        /// reaches it (see invitacionLanzada).
        /// </summary>
        private bool invitarAmigo;

        private DrawHelper drawHelper = Game1.drawHelper;

        private NetworkHelper networkHelper = Game1.networkHelper;

        private Game1 game1;

        /// <summary>
        /// Stays -1 on clients; only the host replaces it with a random value.
        /// </summary>
        int seed = -1;

        PacketWriter packetWriter = new PacketWriter();
        /// <summary>
        /// Reused by every ReceiveData call in PantallaActiva; each packet refills it before
        /// RecibeDatosRed reads it.
        /// </summary>
        PacketReader packetReader = new PacketReader();

        bool invitacionLanzada = false;

        /// <summary>
        /// Filled lazily on the first frame that reaches them and passed on to the match screens;
        /// both fall back to Game1.texturaLogoK when a real picture is not fetched.
        /// </summary>
        Texture2D fotoLocal;
        Texture2D fotoRemota;

        public PantallaSeleccionMultiNETWORK(bool invitarAmigo, GestorPantallas gestorPantallas) : base(gestorPantallas)
        {
            this.invitarAmigo = invitarAmigo;

            game1 = gestorPantallas.game1;
                        
            if (networkHelper.session.IsHost)
            {
                seed = (new Random()).Next();
                Trace.WriteLine("Host crea seed: " + seed);
            }

            // creamos las nuevas tags de cada jugador
            foreach (NetworkGamer g in Game1.networkHelper.session.AllGamers)
            {
                // Gamers still tagged from a network game get a fresh lobby state; tags of any
                // other type, such as the PtoEncuentroRed set when a gamer joins, are kept.
                if (g.Tag is JuegoEnRed)
                {
                    g.Tag = new PtoEncuentroRed(g);
                }
            }
        }

        public override void PantallaActiva()
        {
            // NetworkHelper sets the session to null when it ends, so this screen can be left
            // without one and must return to the menu.
            if (networkHelper.session == null)
            {
                Game1.gestorPantallas.CambiaPantalla(new PantallaMenuPrincipal(Game1.gestorPantallas), this);
                return;
            }


            // Any state other than Lobby skips the whole frame, including the data exchange below.
            if (networkHelper.session.SessionState != NetworkSessionState.Lobby) return;


            // si debemos invitar a un amigo, lanzamos la invitación
            if (invitarAmigo && !invitacionLanzada)
            {
                networkHelper.InvitaAUnAmigo(Game1.profileManager.ProfileMenus);
                invitacionLanzada = true;
            }

            // Only the host may start, and only with exactly two gamers who are all marked ready.
            if (networkHelper.session.IsHost
                && networkHelper.session.SessionState == NetworkSessionState.Lobby
                && networkHelper.session.AllGamers.Count == 2
                && networkHelper.session.IsEveryoneReady)
            {
                networkHelper.session.StartGame();
            }



            // enviando información local a todo el mundo
            foreach (LocalNetworkGamer g in networkHelper.session.LocalGamers)
            {
                PtoEncuentroRed juegoLocal = g.Tag as PtoEncuentroRed;

                // Local state is refreshed from this screen before it is sent, so the packet
                // carries this frame's selection.
                juegoLocal.UpdateLocal(this, g.SignedInGamer.PlayerIndex);

                if (fotoLocal == null)
                {
                    // Any exception while fetching the gamer picture falls back to the logo; since
                    // fotoLocal is then non-null, the fetch is not tried again.
                    try
                    {
                        fotoLocal = g.GetProfile().GamerPicture;
                    }
                    catch
                    {
                        fotoLocal = Game1.texturaLogoK;
                    }
                }

                juegoLocal.EnviaDatosRed();
            }

            // Re-applied every frame to all tags, remote ones included.
            if (networkHelper.session.IsHost)
            {
                foreach (NetworkGamer g in networkHelper.session.AllGamers)
                {
                    PtoEncuentroRed juego = g.Tag as PtoEncuentroRed;
                    juego.EstableceSeed(seed);
                }
            }

            // Pumps the session: sends queued data, fills the receive queues and raises session
            // events.
            networkHelper.session.Update();

            // a este punto puede que ya se nos haya destruido la sesión
            if (networkHelper.session == null) return;

            // receiving data from remote players
            foreach (LocalNetworkGamer g in networkHelper.session.LocalGamers)
            {
                // Keep reading as long as incoming packets are available.
                while (g.IsDataAvailable)
                {
                    NetworkGamer sender;

                    // Read a single packet from the network.
                    g.ReceiveData(packetReader, out sender);


                    // Discard packets sent by local players (we already know their state).
                    if (!sender.IsLocal)
                    {
                        PtoEncuentroRed juego = sender.Tag as PtoEncuentroRed;
                        juego.RecibeDatosRed(packetReader);

                        if (fotoRemota == null)
                        {
                            // The remote picture is requested only when the local gamer is signed
                            // in to Live; otherwise the logo is used.
                            if (g.SignedInGamer.IsSignedInToLive)
                            {
                                fotoRemota = sender.GetProfile().GamerPicture;
                            }
                            else
                            {
                                fotoRemota = Game1.texturaLogoK;
                            }
                        }
                    }
                }
            }


            // retrieve  gamer data an update
            foreach (NetworkGamer gamer in networkHelper.session.AllGamers)
            {
                // Only remote gamers are advanced from received data here; local ones were updated
                // in the send loop.
                if (!gamer.IsLocal)
                {
                    PtoEncuentroRed juego = gamer.Tag as PtoEncuentroRed;

                    if (juego != null)
                    {
                        juego.UpdateRemoto(this);
                    }
                }
            }

            // Checked after session.Update so a switch to Playing made this frame, such as one
            // following StartGame above, is acted on at once.
            if (networkHelper.session.SessionState == NetworkSessionState.Playing)
            {
                ComienzaElJuego();
                return;
            }
        }

        /// <summary>
        /// The match screen is built first so the versus presentation can hand over to it; then
        /// this screen is replaced, the menu music stops and elapsed time is reset so the new
        /// screen does not start with a catch-up burst.
        /// </summary>
        private void ComienzaElJuego()
        {
            PantallaJuegoMultiNetwork juegoRed = new Pantallas.PantallaJuegoMultiNetwork(fotoLocal, fotoRemota, Game1.gestorPantallas);
            PantallaPresentacionVersus presentacion = new PantallaPresentacionVersus(Game1.gestorPantallas, fotoLocal, fotoRemota, juegoRed);
            Game1.gestorPantallas.CambiaPantalla(presentacion, this);

            Game1.reproductorMusica.Stop();

            game1.ResetElapsedTime();
        }

        public override void Draw()
        {
            base.Draw();

            if (networkHelper.session == null) return;

            // dibujando información de red
            foreach (NetworkGamer gamer in networkHelper.session.AllGamers)
            {
                PtoEncuentroRed juego = gamer.Tag as PtoEncuentroRed;

                if (juego == null) return;

                // Each gamer's state draws itself at the panel and scoreboard origins, following
                // this screen's transition progress and state.
                juego.Draw(OrigenPanel0, OrigenPanel1, OrigenMarcadores0, OrigenMarcadores1, TransicionNormalizada, estadoPantalla);
            }
        }
    }
}
