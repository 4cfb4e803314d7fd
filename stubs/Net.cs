// Stand-in for XNA's Microsoft.Xna.Framework.Net: network sessions between running copies of the
// game, packets and the gamers in a session.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType { Local, SystemLink, PlayerMatch, Ranked }

    public enum NetworkSessionState { Lobby, Playing, Ended }

    public enum SendDataOptions { None, Reliable, InOrder, ReliableInOrder, Chat }

    public class NetworkGamer : Gamer
    {
        public bool IsLocal { get; protected set; }

        public bool IsHost { get; protected set; }

        public virtual bool IsReady { get; set; }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        public SignedInGamer SignedInGamer { get; private set; }

        public bool IsDataAvailable { get { throw new NotSupportedException(); } }

        public void SendData(PacketWriter data, SendDataOptions options)
        {
            throw new NotSupportedException();
        }

        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            throw new NotSupportedException();
        }
    }

    public class AvailableNetworkSession
    {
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
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<GameStartedEventArgs> GameStarted;
        public event EventHandler<GameEndedEventArgs> GameEnded;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        public bool AllowHostMigration { get; set; }
        public bool AllowJoinInProgress { get; set; }

        public bool IsHost { get; private set; }

        public NetworkSessionState SessionState { get; private set; }

        public ReadOnlyCollection<NetworkGamer> AllGamers { get { throw new NotSupportedException(); } }

        public ReadOnlyCollection<LocalNetworkGamer> LocalGamers { get { throw new NotSupportedException(); } }

        public bool IsEveryoneReady { get { throw new NotSupportedException(); } }

        public static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers, int privateGamerSlots, object sessionProperties)
        {
            throw new NotSupportedException();
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, object searchProperties)
        {
            throw new NotSupportedException();
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            throw new NotSupportedException();
        }

        public static NetworkSession JoinInvited(int maxLocalGamers)
        {
            throw new NotSupportedException();
        }

        public void StartGame()
        {
            throw new NotSupportedException();
        }

        public void EndGame()
        {
            throw new NotSupportedException();
        }

        public void Update()
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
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
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }

        public int Length { get { return (int)BaseStream.Length; } }

        /// <summary>The next raw byte, or -1 at the end of the packet.</summary>
        public override int PeekChar()
        {
            Stream datos = BaseStream;
            return datos.Position < datos.Length ? ((MemoryStream)datos).GetBuffer()[datos.Position] : -1;
        }
    }
}
