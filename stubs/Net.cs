/*
 * Stand-in for the Xbox 360 console's LIVE network sessions (Microsoft.Xna.Framework.Net). The
 * packet writer and reader do real binary writing and reading; the session is a plain stand-in
 * with no remote peers: a find finds no sessions, a create makes a local session holding the
 * signed-in local gamers, data sent reaches nobody and no data ever arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Stubs;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Writes a packet into memory. SendData takes the packet and empties the writer.
    /// </summary>
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// Returns the bytes written so far and empties the writer.
        /// </summary>
        internal byte[] TakeData()
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            Flush();
            byte[] data = stream.ToArray();
            stream.SetLength(0);
            return data;
        }
    }

    /// <summary>
    /// Reads the packet that LocalNetworkGamer.ReceiveData last handed it.
    /// </summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// Replaces the packet being read with the given bytes and reads from their start.
        /// </summary>
        internal void SetData(byte[] data)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
        }
    }

    public enum NetworkSessionType
    {
        PlayerMatch
    }

    public enum NetworkSessionState
    {
        Lobby,
        Ended
    }

    public enum NetworkSessionEndReason
    {
        Disconnected
    }

    public enum SendDataOptions
    {
        InOrder
    }

    public class NetworkSessionProperties
    {
    }

    /// <summary>
    /// Never made: a session here has no peers to lose.
    /// </summary>
    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndReason EndReason { get; }
    }

    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(string gamertag, bool isLocal)
            : base(gamertag)
        {
            IsLocal = isLocal;
        }

        public bool IsLocal { get; private set; }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        internal LocalNetworkGamer(string gamertag)
            : base(gamertag, true)
        {
        }

        /// <summary>
        /// False: there are no peers to send anything.
        /// </summary>
        public bool IsDataAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Takes the packet out of the writer; it reaches nobody.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            data.TakeData();
        }

        /// <summary>
        /// Nothing ever arrives: hands the reader an empty packet with no sender.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            data.SetData(new byte[0]);
            sender = null;
            return 0;
        }
    }

    public class AvailableNetworkSession
    {
        internal AvailableNetworkSession(string hostGamertag)
        {
            HostGamertag = hostGamertag;
        }

        public string HostGamertag { get; private set; }
    }

    public class AvailableNetworkSessionCollection : System.Collections.ObjectModel.ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list)
            : base(list)
        {
        }
    }

    public class NetworkSession : IDisposable
    {
        NetworkSession(int maxLocalGamers)
        {
            List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
            List<NetworkGamer> allGamers = new List<NetworkGamer>();
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                if (localGamers.Count < maxLocalGamers)
                {
                    LocalNetworkGamer localGamer = new LocalNetworkGamer(gamer.Gamertag);
                    localGamers.Add(localGamer);
                    allGamers.Add(localGamer);
                }
            }
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
            AllGamers = new GamerCollection<NetworkGamer>(allGamers);
            SessionState = NetworkSessionState.Lobby;
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        public GamerCollection<NetworkGamer> AllGamers { get; private set; }

        /// <summary>
        /// True: a session here is always one this machine created.
        /// </summary>
        public bool IsHost
        {
            get { return true; }
        }

        public NetworkSessionState SessionState { get; private set; }

        // There are no peers to lose, so this event is never raised.
#pragma warning disable 67
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;
#pragma warning restore 67

        /// <summary>
        /// Completes at once with a local session of the signed-in gamers.
        /// </summary>
        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
            int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Complete(new NetworkSession(maxLocalGamers), callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return (NetworkSession)CompletedAsyncResult.End(result);
        }

        /// <summary>
        /// Completes at once having found no sessions.
        /// </summary>
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, int maxLocalGamers,
            NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            AvailableNetworkSessionCollection none = new AvailableNetworkSessionCollection(new List<AvailableNetworkSession>());
            return CompletedAsyncResult.Complete(none, callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return (AvailableNetworkSessionCollection)CompletedAsyncResult.End(result);
        }

        /// <summary>
        /// Completes at once; as no session is ever found, there is nothing to join and EndJoin
        /// throws.
        /// </summary>
        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return CompletedAsyncResult.Complete(null, callback, asyncState);
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            CompletedAsyncResult.End(result);
            throw new InvalidOperationException("There are no network sessions to join.");
        }

        /// <summary>
        /// Nothing to do: there are no peers.
        /// </summary>
        public void Update()
        {
        }

        public void Dispose()
        {
            SessionState = NetworkSessionState.Ended;
        }
    }
}
