// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the console's sign-in, profiles, Guide
// and store). Nothing here reaches a service: a local gamer is signed in on the next free pad, the
// store always answers trial (unpaid) and buys nothing, and the storage selector hands back the
// device of the gamer signed in on the pad that asks. The Guide's invitations go by the network
// stand-in (Net.cs): the friend's copy asks the host's address for one and accepts it by itself.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }

        public object Tag { get; set; }

        public bool IsDisposed { get; protected set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }

        public override string ToString()
        {
            return Gamertag;
        }
    }

    public class SignedInGamer : Gamer
    {
        static readonly SignedInGamer[] porMando = new SignedInGamer[4];

        public static event EventHandler<SignedInEventArgs> SignedIn;
        // For the game to listen to; no one signs out here.
#pragma warning disable 67
        public static event EventHandler<SignedOutEventArgs> SignedOut;
#pragma warning restore 67

        public PlayerIndex PlayerIndex { get; private set; }

        public bool IsSignedInToLive { get { return false; } }

        SignedInGamer(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
            // The gamertag comes from the PUZZLE_GAMERTAG setting, numbered by pad.
            Gamertag = (Environment.GetEnvironmentVariable("PUZZLE_GAMERTAG") ?? "Player") + ((int)playerIndex + 1);
        }

        /// <summary>
        /// Signs in a gamer on the first free pad; false when all four have one.
        /// </summary>
        internal static bool IniciaSesion()
        {
            for (int i = 0; i < porMando.Length; i++)
            {
                if (porMando[i] == null)
                {
                    porMando[i] = new SignedInGamer((PlayerIndex)i);
                    if (SignedIn != null) SignedIn(null, new SignedInEventArgs(porMando[i]));
                    return true;
                }
            }
            return false;
        }

        /// <summary>The gamer signed in on the pad, or null.</summary>
        internal static SignedInGamer EnMando(PlayerIndex mando)
        {
            return porMando[(int)mando];
        }

        /// <summary>The gamer on the first pad that has one, or null.</summary>
        internal static SignedInGamer Primero
        {
            get { return Array.Find(porMando, g => g != null); }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class GamerProfile
    {
        static Texture2D imagen;

        /// <summary>
        /// A plain white 64x64 picture, the same for every gamer.
        /// </summary>
        public Texture2D GamerPicture
        {
            get
            {
                if (imagen == null)
                {
                    imagen = new Texture2D(GamerServicesComponent.Juego.GraphicsDevice, 64, 64);
                    Color[] pixeles = new Color[64 * 64];
                    Array.Fill(pixeles, Color.White);
                    imagen.SetData(pixeles);
                }
                return imagen;
            }
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        internal static Game Juego;

        public GamerServicesComponent(Game game) : base(game)
        {
            Juego = game;
        }

        public override void Initialize()
        {
            MandosVirtuales.Conecta();
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            Guide.BuscaInvitacion();
            base.Update(gameTime);
        }
    }

    public class GamerPrivilegeException : Exception
    {
    }

    public static class Guide
    {
        /// <summary>
        /// The store answers unpaid; only a test may set this.
        /// </summary>
        internal static bool comprado;

        static Task<bool> preguntaInvitacion;
        static DateTime proximaPregunta;

        public static bool IsVisible { get { return false; } }

        public static bool IsTrialMode { get { return !comprado; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            SignedInGamer.IniciaSesion();
        }

        /// <summary>
        /// The stand-in store sells nothing: the game stays in trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>The session this copy hosts invites: its address answers that an invitation is pending.</summary>
        public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients)
        {
            NetworkSession.Invita();
        }

        /// <summary>
        /// Every two seconds, while a gamer is signed in and this copy is in no session, asks the
        /// network setting's address, on a thread of its own, for a pending invitation; one found
        /// is accepted for the first signed-in gamer. A copy in a session, its own host's
        /// included, accepts none.
        /// </summary>
        internal static void BuscaInvitacion()
        {
            SignedInGamer gamer = NetworkSession.EnSesion ? null : SignedInGamer.Primero;
            if (preguntaInvitacion != null && preguntaInvitacion.IsCompleted)
            {
                bool hay = preguntaInvitacion.Result;
                preguntaInvitacion = null;
                if (hay && gamer != null) NetworkSession.AceptaInvitacion(gamer);
            }
            else if (preguntaInvitacion == null && gamer != null && DateTime.UtcNow >= proximaPregunta)
            {
                proximaPregunta = DateTime.UtcNow.AddSeconds(2);
                preguntaInvitacion = Task.Run(() => NetworkSession.HayInvitacion());
            }
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            SeleccionAlmacenamiento resultado = new SeleccionAlmacenamiento(state, new StorageDevice(SignedInGamer.EnMando(player).Gamertag));
            if (callback != null) callback(resultado);
            return resultado;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((SeleccionAlmacenamiento)result).Dispositivo;
        }

        class SeleccionAlmacenamiento : IAsyncResult
        {
            public SeleccionAlmacenamiento(object estado, StorageDevice dispositivo) { AsyncState = estado; Dispositivo = dispositivo; }
            public object AsyncState { get; private set; }
            public StorageDevice Dispositivo { get; private set; }
            public System.Threading.WaitHandle AsyncWaitHandle { get { return null; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
