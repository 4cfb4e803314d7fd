/*
 * Keeps the list of profiles for gamers who are signed in, driven by the platform's static sign-in
 * and sign-out events. The first profile added while the list is empty is marked as the menu
 * controller. Every sign-out removes the matching profile and raises LostAllGamers, whose handler
 * here adds the login screen exclusively. Lookups find profiles by gamer or by controller index,
 * and the controller chosen for menus is stored separately so ProfileMenus resolves it on each
 * access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

using Another_Puzzle_LIVE.Pantallas;

namespace Another_Puzzle_LIVE.Utils
{
    public class ProfileManager
    {
        internal Game1 game1;

        private PlayerIndex playerIndexMenus;

        /// <summary>
        /// playerIndexMenus is PlayerIndex.One until EstablecePlayerIndexControladorMenu sets it;
        /// ProfileMenus is null if no profile uses that controller.
        /// </summary>
        public PlayerIndex PlayerIndexMenu { get { return playerIndexMenus; } }

        /// <summary>
        /// returns the profile associated with the controller established as user interface menu controller
        /// </summary>
        public Profile ProfileMenus { get { return GetProfile(playerIndexMenus); } }

        /// <summary>
        /// This event is fired when a gamer signs out
        /// </summary>
        public event EventHandler LostAllGamers;

        private List<Profile> activeProfiles = new List<Profile>();

        public ProfileManager(Game1 game1)
        {
            this.game1 = game1;


            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(OnGamerSignedIn);

            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(OnGamerSignedOut);

            // Subscribed here so the event always has at least one handler when OnGamerSignedOut
            // raises it.
            LostAllGamers += new EventHandler(ProfileManager_LostAllGamers);
        }

        /// <summary>
        /// Runs on every sign-out, not only when the last gamer leaves.
        /// </summary>
        void ProfileManager_LostAllGamers(object sender, EventArgs e)
        {
            // si perdemos un perfil lanzamos la fase de login
            Game1.gestorPantallas.AñadeEnExclusiva(new PantallaLogin(Game1.gestorPantallas));
        }

        protected virtual void OnGamerSignedOut(object sender, SignedOutEventArgs e)
        {
            Profile profile = GetProfile(e.Gamer);

            if (profile != null)
            {
                // Marked uninitialised and dropped; a later sign-in of the same gamer builds a new
                // Profile.
                profile.inicializado = false;

                activeProfiles.Remove(profile);
            }

            LostAllGamers(this, EventArgs.Empty);
        }


        protected virtual void OnGamerSignedIn(object sender, SignedInEventArgs e)
        {
            Profile profile = GetProfile(e.Gamer);

            // A gamer already in the list is not added twice.
            if (profile == null)
            {
                profile = new Profile(e.Gamer, this);

                // Only the first profile added to an empty list gets menu control.
                if (activeProfiles.Count == 0)
                {
                    profile.controlMenu = true;
                }

                activeProfiles.Add(profile);
            }
        }


        public Profile GetProfile(SignedInGamer gamer)
        {
            Trace.WriteLine("Buscando " + gamer);

            // Returns the first match, or null when none is found.
            for (int i = 0; i < activeProfiles.Count; i++)
            {
                if (activeProfiles[i].gamer == gamer)
                {
                    Trace.WriteLine("Devuelto " + activeProfiles[i]);
                    return activeProfiles[i];
                }

            }

            Trace.WriteLine("Devuelto null");
            return null;
        }

        public Profile GetProfile(Gamer gamer)
        {
            Trace.WriteLine("Buscando " + gamer);

            for (int i = 0; i < activeProfiles.Count; i++)
            {
                if (activeProfiles[i].gamer == gamer)
                {
                    Trace.WriteLine("Devuelto " + activeProfiles[i].gamer);
                    return activeProfiles[i];
                }

            }

            Trace.WriteLine("Devuelto null");
            return null;
        }

        /// <summary>
        /// Matches by the gamer's controller index; the first match wins, null if none.
        /// </summary>
        public Profile GetProfile(PlayerIndex playerIndex)
        {
            foreach (Profile perfil in activeProfiles)
            {
                if (perfil.gamer.PlayerIndex == playerIndex)
                {
                    return perfil;
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetProfile(PlayerIndex), reporting only whether a match exists.
        /// </summary>
        public bool MandoIniciadoSesion(PlayerIndex playerIndex)
        {
            foreach (Profile perfil in activeProfiles)
            {
                if (perfil.gamer.PlayerIndex == playerIndex)
                {
                    return true;
                }
            }

            return false;
        }

        public void MuestraIniciarSesion()
        {
            if (!Guide.IsVisible)
            {
                // Asks for one sign-in pane, without limiting it to online profiles.
                Guide.ShowSignIn(1, false);
            }
        }

        public int JugadorPulsaParaIniciar(Buttons boton)
        {
            EntradaHelper entrada = Game1.entrada;

            // Scans controllers One to Four in order, so if several press on the same frame the
            // lowest index wins; -1 means none did.
            for (int i = 0; i < 4; i++)
            {
                if (entrada.PulsadoUnaVez(boton, (PlayerIndex)i))
                {
                    return i;
                }
            }

            return -1;
        }

        public Profile[] ActiveProfiles
        {
            get
            {
                // A new array on each call, so callers cannot change the internal list through it.
                return activeProfiles.ToArray();
            }

        }

        public void EstablecePlayerIndexControladorMenu(PlayerIndex playerIndex)
        {
            this.playerIndexMenus = playerIndex;
        }
    }
}
