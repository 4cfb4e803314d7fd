/*
 * Owns the single network session for the game and wraps creating, finding, joining and invite
 * handling on top of the XNA networking API. Each entry point first disposes any existing session,
 * then opens a new one and hooks the same session events; on failure it shows an on-screen message
 * and traces the exception. When the session ends, the handler disposes it and sets the field to
 * null, so screens reading session must check for null after each session update. Elapsed game
 * time is reset after the blocking network calls so the game loop does not try to catch up the
 * time they took.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Another_Puzzle_LIVE.Network;
using Another_Puzzle_LIVE.Pantallas;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace Another_Puzzle_LIVE.Utils
{
    public class NetworkHelper
    {
        private Game1 game1;

        /// <summary>
        /// Read directly by screens; null whenever there is no live session.
        /// </summary>
        internal NetworkSession session;

        /// <summary>
        /// Sessions hold two gamers in total, with one local player on this machine.
        /// </summary>
        private int maxNumGamer = 2;
        private int maxLocalPlayers = 1;

        /// <summary>
        /// Constructor, en el lo que básicamente realizamos es un engachado a métodos de arranque del juego
        /// </summary>
        public NetworkHelper(Game1 game1)
        {
            this.game1 = game1;

            // Static event, so the subscription stays in place whether or not a session exists.
            NetworkSession.InviteAccepted += new EventHandler<InviteAcceptedEventArgs>(InviteAcceptedEventHandler);
        }

        /// <summary>
        /// Este método sirve cuando alguien recibe una invitación a una partida
        /// </summary>
        private void InviteAcceptedEventHandler(object sender, InviteAcceptedEventArgs e)
        {
            // An accepted invite replaces whatever session is open.
            if (session != null)
            {
                session.Dispose();
                session = null;
            }

            try
            {
                session = NetworkSession.JoinInvited(maxLocalPlayers);

                // Events are hooked before the lobby screen takes over, so its first session
                // update already reaches these handlers; the lobby opens with invitarAmigo false
                // because the invite has already been accepted.
                EnganchaEventos();

                // al aceptar la invitación nos vamos al menú de selección de personaje y a esperarnos
                Game1.gestorPantallas.CambiaPantalla(new PantallaSeleccionMultiNETWORK(false, Game1.gestorPantallas), Game1.gestorPantallas.ListaPantallas[0]);

            }
            catch (Exception exc)
            {
                Game1.MensajeEnPantalla(Strings.errorRedImposibleUnirse);
                Trace.WriteLine(exc.Message);
                Trace.WriteLine(exc.GetType().ToString());
            }


            // Reset runs after the join attempt, on both success and failure.
            game1.ResetElapsedTime();
        }

        /// <summary>
        /// Método que hace aparecer el cuadro de invitación a un jugador
        /// </summary>
        public void InvitaAUnAmigo(Profile jugador)
        {
            // The invite dialog is skipped while the Guide is already showing.
            if (!Guide.IsVisible)
            {
                try
                {
                    // The invite is sent from the controller of the menu-controlling profile.
                    Guide.ShowGameInvite(jugador.gamer.PlayerIndex, null);
                }
                catch (Exception e)
                {
                    Game1.MensajeEnPantalla(Strings.errorRedImposibleInvitar);
                    Trace.WriteLine(e.Message);
                    Trace.WriteLine(e.GetType().ToString());
                }
            }

            game1.ResetElapsedTime();
        }

        public bool CreateSession(NetworkSessionType tipoDeSesion)
        {
            if (session != null)
            {
                session.Dispose();
                session = null;
            }

            try
            {
                List<SignedInGamer> gamers = new List<SignedInGamer>();
                gamers.Add(Game1.profileManager.ProfileMenus.gamer);

                // Only the menu profile is added as a local gamer; room for two gamers, with zero
                // private slots.
                session = NetworkSession.Create(tipoDeSesion, gamers, maxNumGamer, 0, null);

                // With host migration off, the session ends when the host leaves, and no one can
                // join once the game has started.
                session.AllowHostMigration = false;
                session.AllowJoinInProgress = false;

                EnganchaEventos();

                game1.ResetElapsedTime();

                return true;
            }
            catch (Exception e)
            {
                Game1.MensajeEnPantalla(Strings.errorRedImposibleCrear);
                game1.ResetElapsedTime();
                Trace.WriteLine(e.Message);
                Trace.WriteLine(e.GetType().ToString());
                return false;
            }

        }

        /// <summary>
        /// Must run right after session is assigned; each new session gets its own subscriptions.
        /// </summary>
        private void EnganchaEventos()
        {
            session.GamerJoined += new EventHandler<GamerJoinedEventArgs>(session_GamerJoined);
            session.GamerLeft += new EventHandler<GamerLeftEventArgs>(session_GamerLeft);
            session.GameStarted += new EventHandler<GameStartedEventArgs>(session_GameStarted);
            session.GameEnded += new EventHandler<GameEndedEventArgs>(session_GameEnded);
            session.SessionEnded += new EventHandler<NetworkSessionEndedEventArgs>(session_SessionEnded);
        }


        private void session_GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            if (e.Gamer.IsLocal == false)
            {
                Game1.MensajeEnPantalla(e.Gamer.Gamertag + " " + Strings.seHaUnidoALaSesion);
            }

            // Every gamer, local or remote, gets a PtoEncuentroRed tag as it joins, which the
            // lobby screen reads each frame.
            e.Gamer.Tag = new PtoEncuentroRed(e.Gamer);
        }



        private void session_GamerLeft(object sender, GamerLeftEventArgs e)
        {
            // Only remote departures are announced.
            if (e.Gamer.IsLocal == true) return;

            Game1.MensajeEnPantalla(e.Gamer.Gamertag + " " + Strings.abandonaLaSesion);
        }

        private void session_GameStarted(object sender, GameStartedEventArgs e)
        {
        }

        private void session_GameEnded(object sender, GameEndedEventArgs e)
        {
        }

        /// <summary>
        /// Raised from within session.Update, so the session becomes null in the middle of a
        /// caller's frame.
        /// </summary>
        private void session_SessionEnded(object sender, NetworkSessionEndedEventArgs e)
        {
            Game1.MensajeEnPantalla(Strings.sesionTerminada);

            if (session != null)
            {
                session.Dispose();
                session = null;
            }
        }

        public bool JoinSession(NetworkSessionType tipoSesion)
        {
            if (session != null)
            {
                session.Dispose();
                session = null;
            }

            try
            {
                // creamos una lista de gamer (en este caso solo 1, el que controla el menú)
                List<SignedInGamer> gamers = new List<SignedInGamer>();
                gamers.Add(Game1.profileManager.ProfileMenus.gamer);

                // The collection is disposed when the using block exits, after Join has used its
                // entry.
                using (AvailableNetworkSessionCollection availableSessions = NetworkSession.Find(tipoSesion, gamers, null))
                {

                    // Finding no sessions counts as failure with its own message rather than an
                    // exception; otherwise the first session listed is joined.
                    if (availableSessions.Count == 0)
                    {
                        Game1.MensajeEnPantalla(Strings.sesionesNoEncontradas);

                        game1.ResetElapsedTime();

                        return false;
                    }

                    //join existing game

                    session = NetworkSession.Join(availableSessions[0]);

                    EnganchaEventos();

                    game1.ResetElapsedTime();

                    return true;
                }
            }
            catch (Exception e)
            {
                Game1.MensajeEnPantalla(Strings.errorRedImposibleUnirse);
                game1.ResetElapsedTime();
                Trace.WriteLine(e.GetType().ToString());
                return false;
            }

        }

        /// <summary>
        /// Does nothing while there is no session.
        /// </summary>
        public void Update()
        {
            if (session != null)
            {
                session.Update();
            }
        }

        public void Draw()
        {
        }
    }
}
