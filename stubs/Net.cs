// Stand-in for XNA's Microsoft.Xna.Framework.Net: a session hosted by one running copy of the game
// and joined by another, over TCP. Host and port come from the PUZZLE_NET_HOST and PUZZLE_NET_PORT
// settings, by default this machine (127.0.0.1) and 31415. SystemLink and PlayerMatch sessions
// both go this way. Everything the other side does is applied inside NetworkSession.Update().
// An invitation travels the same way: Guide.ShowGameInvite marks the hosted session as inviting,
// and another copy that is signed in and in no session asks that address every two seconds and,
// when an invitation is pending, accepts it by itself (NetworkSession.InviteAccepted).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType { Local, SystemLink, PlayerMatch, Ranked }

    public enum NetworkSessionState { Lobby, Playing, Ended }

    public enum SendDataOptions { None, Reliable, InOrder, ReliableInOrder, Chat }

    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(string gamertag, bool isLocal, bool isHost)
        {
            Gamertag = gamertag;
            IsLocal = isLocal;
            IsHost = isHost;
        }

        public bool IsLocal { get; private set; }

        public bool IsHost { get; private set; }

        public virtual bool IsReady { get; set; }

        internal void Libera()
        {
            IsDisposed = true;
        }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        readonly NetworkSession session;
        internal readonly Queue<KeyValuePair<NetworkGamer, byte[]>> recibidos = new Queue<KeyValuePair<NetworkGamer, byte[]>>();
        bool preparado;

        internal LocalNetworkGamer(NetworkSession session, SignedInGamer gamer, bool isHost)
            : base(gamer.Gamertag, true, isHost)
        {
            this.session = session;
            SignedInGamer = gamer;
        }

        public SignedInGamer SignedInGamer { get; private set; }

        /// <summary>A change reaches the other side.</summary>
        public override bool IsReady
        {
            get { return preparado; }
            set
            {
                if (preparado == value) return;
                preparado = value;
                session.Envia(NetworkSession.Conexion.Preparado, new[] { (byte)(value ? 1 : 0) });
            }
        }

        internal void Desprepara()
        {
            preparado = false;
        }

        public bool IsDataAvailable { get { return recibidos.Count > 0; } }

        /// <summary>Sends the packet to the other side and empties the writer.</summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            session.Envia(NetworkSession.Conexion.Datos, data.Vacia());
        }

        /// <summary>Loads the next packet into the reader, at position 0.</summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> paquete = recibidos.Dequeue();
            sender = paquete.Key;
            data.Carga(paquete.Value);
            return paquete.Value.Length;
        }
    }

    public class AvailableNetworkSession
    {
        internal AvailableNetworkSession(IPEndPoint direccion, SignedInGamer gamer)
        {
            Direccion = direccion;
            Gamer = gamer;
        }

        internal IPEndPoint Direccion { get; private set; }

        /// <summary>The local gamer who searched, and so joins.</summary>
        internal SignedInGamer Gamer { get; private set; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sesiones) : base(sesiones) { }

        public void Dispose()
        {
        }
    }

    public class NetworkSession : IDisposable
    {
        /// <summary>Raised when this copy accepts another's invitation (see Guide.BuscaInvitacion).</summary>
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        static readonly List<NetworkSession> abiertas = new List<NetworkSession>();
        static SignedInGamer invitado;

        EventHandler<GamerJoinedEventArgs> gamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<GameStartedEventArgs> GameStarted;
        public event EventHandler<GameEndedEventArgs> GameEnded;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        readonly List<NetworkGamer> gamers = new List<NetworkGamer>();
        readonly LocalNetworkGamer local;
        readonly ReadOnlyCollection<LocalNetworkGamer> locales;
        NetworkGamer remoto;
        TcpListener escucha;
        Conexion conexion;
        readonly Queue<Action> avisos = new Queue<Action>();
        bool liberada;
        bool invitando;

        /// <summary>For the tests: a session of the test process that is not this copy's own.</summary>
        internal bool ajena;

        /// <summary>
        /// Raised at once for every gamer already in the session when a handler is attached, and
        /// later for the gamer who joins.
        /// </summary>
        public event EventHandler<GamerJoinedEventArgs> GamerJoined
        {
            add
            {
                gamerJoined += value;
                foreach (NetworkGamer gamer in gamers.ToArray()) value(this, new GamerJoinedEventArgs(gamer));
            }
            remove { gamerJoined -= value; }
        }

        NetworkSession(SignedInGamer gamer, bool isHost)
        {
            IsHost = isHost;
            local = new LocalNetworkGamer(this, gamer, isHost);
            locales = new List<LocalNetworkGamer> { local }.AsReadOnly();
            gamers.Add(local);
            lock (abiertas) abiertas.Add(this);
        }

        public bool AllowHostMigration { get; set; }
        public bool AllowJoinInProgress { get; set; }

        public bool IsHost { get; private set; }

        public NetworkSessionState SessionState { get; private set; }

        public ReadOnlyCollection<NetworkGamer> AllGamers { get { return gamers.AsReadOnly(); } }

        public ReadOnlyCollection<LocalNetworkGamer> LocalGamers { get { return locales; } }

        public bool IsEveryoneReady { get { return gamers.TrueForAll(g => g.IsReady); } }

        static IPEndPoint Direccion()
        {
            string host = Environment.GetEnvironmentVariable("PUZZLE_NET_HOST");
            string puerto = Environment.GetEnvironmentVariable("PUZZLE_NET_PORT");
            return new IPEndPoint(IPAddress.Parse(string.IsNullOrEmpty(host) ? "127.0.0.1" : host),
                string.IsNullOrEmpty(puerto) ? 31415 : int.Parse(puerto));
        }

        static SignedInGamer Unico(IEnumerable<SignedInGamer> localGamers)
        {
            foreach (SignedInGamer gamer in localGamers) return gamer;
            throw new ArgumentException("no local gamer");
        }

        /// <summary>Hosts a session in the lobby, waiting for the other copy of the game.</summary>
        public static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers, int privateGamerSlots, object sessionProperties)
        {
            NetworkSession session = new NetworkSession(Unico(localGamers), true);
            session.escucha = new TcpListener(Direccion());
            session.escucha.Start();
            return session;
        }

        /// <summary>Whether a host answers the question at the setting's address with a welcome.</summary>
        static bool Pregunta(byte tipo)
        {
            try
            {
                using (Conexion pregunta = Conexion.Conecta(Direccion()))
                {
                    pregunta.Escribe(tipo, new byte[0]);
                    return pregunta.LeeAhora().Key == Conexion.Bienvenida;
                }
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (AggregateException) { }
            return false;
        }

        /// <summary>The session at the setting's address, if a host answers there with room in its lobby.</summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, object searchProperties)
        {
            List<AvailableNetworkSession> sesiones = new List<AvailableNetworkSession>();
            if (Pregunta(Conexion.Busqueda)) sesiones.Add(new AvailableNetworkSession(Direccion(), Unico(localGamers)));
            return new AvailableNetworkSessionCollection(sesiones);
        }

        /// <summary>Whether this copy hosts or has joined a session (one the tests mark as not its own aside).</summary>
        internal static bool EnSesion
        {
            get { lock (abiertas) return abiertas.Exists(s => !s.ajena); }
        }

        /// <summary>Guide.ShowGameInvite: the session this copy hosts invites until a gamer joins it.</summary>
        internal static void Invita()
        {
            lock (abiertas) foreach (NetworkSession session in abiertas) if (session.IsHost) session.invitando = true;
        }

        /// <summary>Whether the host at the setting's address has an invitation pending and room for it.</summary>
        internal static bool HayInvitacion()
        {
            return Pregunta(Conexion.Invitacion);
        }

        /// <summary>The gamer accepts the pending invitation, as the console's Guide did for the invited player.</summary>
        internal static void AceptaInvitacion(SignedInGamer gamer)
        {
            invitado = gamer;
            if (InviteAccepted != null) InviteAccepted(null, new InviteAcceptedEventArgs());
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            Conexion conexion = Conexion.Conecta(availableSession.Direccion);
            NetworkSession session = new NetworkSession(availableSession.Gamer, false);
            conexion.Escribe(Conexion.Union, Conexion.Texto(session.local.SignedInGamer.Gamertag));
            KeyValuePair<byte, byte[]> respuesta = conexion.LeeAhora();
            if (respuesta.Key != Conexion.Bienvenida)
            {
                conexion.Dispose();
                throw new InvalidOperationException("the session is full or playing");
            }
            session.remoto = new NetworkGamer(Conexion.Texto(respuesta.Value), false, true);
            session.gamers.Insert(0, session.remoto);
            session.conexion = conexion;
            conexion.EmpiezaALeer();
            return session;
        }

        /// <summary>Joins the inviting session, as Join does, for the gamer who accepted; an invitation is used once.</summary>
        public static NetworkSession JoinInvited(int maxLocalGamers)
        {
            SignedInGamer gamer = invitado;
            invitado = null;
            if (gamer == null) throw new InvalidOperationException("no invitation to join");
            return Join(new AvailableNetworkSession(Direccion(), gamer));
        }

        internal void Envia(byte tipo, byte[] datos)
        {
            if (conexion != null) conexion.Escribe(tipo, datos);
        }

        public void StartGame()
        {
            SessionState = NetworkSessionState.Playing;
            Envia(Conexion.Empieza, new byte[0]);
            avisos.Enqueue(() => { if (GameStarted != null) GameStarted(this, new GameStartedEventArgs()); });
        }

        public void EndGame()
        {
            Envia(Conexion.Termina, new byte[0]);
            avisos.Enqueue(Terminado);
        }

        void Terminado()
        {
            SessionState = NetworkSessionState.Lobby;
            local.Desprepara();
            if (remoto != null) remoto.IsReady = false;
            if (GameEnded != null) GameEnded(this, new GameEndedEventArgs());
        }

        /// <summary>
        /// Applies what the other side did: joins, leaves, ready flags, state changes and packets.
        /// A handler may dispose the session; nothing more is done then.
        /// </summary>
        public void Update()
        {
            if (IsHost && !liberada) Atiende();
            while (!liberada && avisos.Count > 0) avisos.Dequeue()();

            KeyValuePair<byte, byte[]> mensaje;
            while (!liberada && conexion != null && conexion.recibidos.TryDequeue(out mensaje))
            {
                switch (mensaje.Key)
                {
                    case Conexion.Preparado:
                        remoto.IsReady = mensaje.Value[0] == 1;
                        break;
                    case Conexion.Datos:
                        local.recibidos.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(remoto, mensaje.Value));
                        break;
                    case Conexion.Empieza:
                        SessionState = NetworkSessionState.Playing;
                        if (GameStarted != null) GameStarted(this, new GameStartedEventArgs());
                        break;
                    case Conexion.Termina:
                        Terminado();
                        break;
                    case Conexion.Cerrada:
                        Sale();
                        break;
                }
            }
        }

        /// <summary>The host takes a waiting connection: a search or an invitation is answered, a join let in.</summary>
        void Atiende()
        {
            if (!escucha.Pending()) return;
            Conexion entrante = new Conexion(escucha.AcceptTcpClient());
            KeyValuePair<byte, byte[]> pregunta;
            try { pregunta = entrante.LeeAhora(); }
            catch (IOException) { entrante.Dispose(); return; }
            bool sitio = remoto == null && SessionState == NetworkSessionState.Lobby && (pregunta.Key != Conexion.Invitacion || invitando);
            entrante.Escribe(sitio ? Conexion.Bienvenida : Conexion.Llena, Conexion.Texto(local.Gamertag));
            if (pregunta.Key != Conexion.Union || !sitio)
            {
                entrante.Dispose();
                return;
            }
            conexion = entrante;
            invitando = false;
            remoto = new NetworkGamer(Conexion.Texto(pregunta.Value), false, false);
            gamers.Add(remoto);
            if (local.IsReady) Envia(Conexion.Preparado, new byte[] { 1 });
            conexion.EmpiezaALeer();
            if (gamerJoined != null) gamerJoined(this, new GamerJoinedEventArgs(remoto));
        }

        /// <summary>The other side has gone: the host waits for another, a client's session ends.</summary>
        void Sale()
        {
            NetworkGamer ido = remoto;
            gamers.Remove(ido);
            remoto = null;
            conexion.Dispose();
            conexion = null;
            ido.Libera();
            if (GamerLeft != null) GamerLeft(this, new GamerLeftEventArgs(ido));
            if (!IsHost && !liberada && SessionEnded != null) SessionEnded(this, new NetworkSessionEndedEventArgs());
        }

        public void Dispose()
        {
            if (liberada) return;
            liberada = true;
            lock (abiertas) abiertas.Remove(this);
            if (escucha != null) escucha.Stop();
            if (conexion != null) conexion.Dispose();
            foreach (NetworkGamer gamer in gamers) gamer.Libera();
        }

        /// <summary>
        /// One TCP connection: frames of a length, a type byte and the bytes, read on a thread of
        /// their own into a queue that Update empties.
        /// </summary>
        internal sealed class Conexion : IDisposable
        {
            internal const byte Busqueda = 1, Union = 2, Bienvenida = 3, Llena = 4, Preparado = 5, Datos = 6, Empieza = 7, Termina = 8, Cerrada = 9, Invitacion = 10;

            readonly TcpClient cliente;
            readonly BinaryReader lector;
            readonly BinaryWriter escritor;
            internal readonly ConcurrentQueue<KeyValuePair<byte, byte[]>> recibidos = new ConcurrentQueue<KeyValuePair<byte, byte[]>>();

            internal Conexion(TcpClient cliente)
            {
                this.cliente = cliente;
                cliente.NoDelay = true;
                cliente.ReceiveTimeout = 2000;
                lector = new BinaryReader(cliente.GetStream());
                escritor = new BinaryWriter(cliente.GetStream());
            }

            internal static Conexion Conecta(IPEndPoint direccion)
            {
                TcpClient cliente = new TcpClient();
                if (!cliente.ConnectAsync(direccion.Address, direccion.Port).Wait(2000))
                {
                    cliente.Dispose();
                    throw new IOException("no host answered");
                }
                return new Conexion(cliente);
            }

            internal static byte[] Texto(string texto) { return System.Text.Encoding.UTF8.GetBytes(texto); }

            internal static string Texto(byte[] datos) { return System.Text.Encoding.UTF8.GetString(datos); }

            internal void Escribe(byte tipo, byte[] datos)
            {
                try
                {
                    escritor.Write(datos.Length);
                    escritor.Write(tipo);
                    escritor.Write(datos);
                    escritor.Flush();
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
            }

            /// <summary>Reads the next frame now, waiting at most the receive timeout.</summary>
            internal KeyValuePair<byte, byte[]> LeeAhora()
            {
                int longitud = lector.ReadInt32();
                byte tipo = lector.ReadByte();
                return new KeyValuePair<byte, byte[]>(tipo, lector.ReadBytes(longitud));
            }

            internal void EmpiezaALeer()
            {
                cliente.ReceiveTimeout = 0;
                Thread hilo = new Thread(() =>
                {
                    try
                    {
                        while (true) recibidos.Enqueue(LeeAhora());
                    }
                    catch (Exception)
                    {
                        recibidos.Enqueue(new KeyValuePair<byte, byte[]>(Cerrada, null));
                    }
                });
                hilo.IsBackground = true;
                hilo.Start();
            }

            public void Dispose()
            {
                cliente.Close();
            }
        }
    }

    public class InviteAcceptedEventArgs : EventArgs { }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public GamerLeftEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; private set; }
    }

    public class GameStartedEventArgs : EventArgs { }

    public class GameEndedEventArgs : EventArgs { }

    public class NetworkSessionEndedEventArgs : EventArgs { }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }

        public int Length { get { return (int)BaseStream.Length; } }

        /// <summary>The bytes written, leaving the writer empty.</summary>
        internal byte[] Vacia()
        {
            Flush();
            MemoryStream datos = (MemoryStream)BaseStream;
            byte[] bytes = datos.ToArray();
            datos.SetLength(0);
            return bytes;
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }

        public int Length { get { return (int)BaseStream.Length; } }

        internal void Carga(byte[] bytes)
        {
            MemoryStream datos = (MemoryStream)BaseStream;
            datos.SetLength(0);
            datos.Write(bytes, 0, bytes.Length);
            datos.Position = 0;
        }

        /// <summary>The next raw byte, or -1 at the end of the packet.</summary>
        public override int PeekChar()
        {
            Stream datos = BaseStream;
            return datos.Position < datos.Length ? ((MemoryStream)datos).GetBuffer()[datos.Position] : -1;
        }
    }
}
