// Stand-in for the Photon game server (the Photon Cloud): a console program on this machine that
// holds rooms, keeps players' properties and buffered RPCs, and relays between the PUN client
// stand-ins in order. It listens on PHOTON_SERVER (host:port, default localhost:5055).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using PhotonStandIn;

public class PhotonServer
{
    class Peer
    {
        public Stream stream;
        public int id = -1;
        public string nick = string.Empty;
        public Hashtable props = new Hashtable();
        public Room room;
    }

    class Room
    {
        public string name;
        public Hashtable props;
        public bool visible, open;
        public int maxPlayers, nextId = 1, master;
        public readonly List<Peer> peers = new List<Peer>();
        public readonly List<Tuple<int, object[]>> buffer = new List<Tuple<int, object[]>>();
    }

    readonly object gate = new object();
    readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    TcpListener listener;

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public static void Main(string[] args)
    {
        PhotonServer server = new PhotonServer();
        server.Start(Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "localhost:5055");
        Console.WriteLine("Photon server stand-in listening on port " + server.Port);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start(string address)
    {
        string[] parts = address.Split(':');
        IPAddress ip = Dns.GetHostAddresses(parts[0]).First(a => a.AddressFamily == AddressFamily.InterNetwork);
        listener = new TcpListener(ip, int.Parse(parts[1]));
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                client.NoDelay = true;
                new Thread(() => Serve(new Peer { stream = client.GetStream() })) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Stop();
    }

    void Serve(Peer peer)
    {
        object[] message;
        while ((message = Protocol.Receive(peer.stream)) != null)
        {
            lock (gate)
            {
                Handle(peer, message);
                Send(peer, "ack");
            }
        }
        lock (gate) Leave(peer);
    }

    void Handle(Peer peer, object[] message)
    {
        Room room;
        switch ((string)message[0])
        {
            case "create":
                if (rooms.ContainsKey((string)message[1])) Send(peer, "joinFailed", "create", "A room with that name exists already.");
                else
                {
                    room = new Room { name = (string)message[1], props = (Hashtable)message[2], visible = (bool)message[3], open = (bool)message[4], maxPlayers = (int)message[5] };
                    rooms[room.name] = room;
                    Join(peer, room);
                }
                break;
            case "joinRandom":
                Hashtable expected = (Hashtable)message[1];
                room = rooms.Values.FirstOrDefault(r => r.visible && r.open && r.peers.Count < r.maxPlayers
                    && ((int)message[2] == 0 || r.maxPlayers == (int)message[2])
                    && expected.All(e => Equals(r.props[e.Key], e.Value)));
                if (room == null) Send(peer, "joinFailed", "random", "No match found.");
                else Join(peer, room);
                break;
            case "join":
                // Full and closed rooms also get "Game does not exist." here, while Photon answers
                // each case with its own error code. A maxPlayers of 0, which Photon treats as no
                // limit, lets nobody but the creator into a room here, whether by name or at
                // random.
                if (rooms.TryGetValue((string)message[1], out room) && room.open && room.peers.Count < room.maxPlayers) Join(peer, room);
                else Send(peer, "joinFailed", "room", "Game does not exist.");
                break;
            case "leave":
                Leave(peer);
                Send(peer, "left");
                break;
            case "props":
                foreach (KeyValuePair<object, object> pair in (Hashtable)message[1]) peer.props[pair.Key] = pair.Value;
                SendToRoom(peer, false, "props", peer.id, message[1]);
                break;
            case "nick":
                peer.nick = (string)message[1];
                SendToRoom(peer, false, "nick", peer.id, peer.nick);
                break;
            case "rpc":
                object[] rpc = { "rpc", peer.id, message[1], message[2] };
                if (peer.room != null && (bool)message[4]) peer.room.buffer.Add(Tuple.Create(peer.id, rpc));
                SendToRoom(peer, (bool)message[3], rpc);
                break;
            case "master":
                if (peer.room == null || peer.room.peers.All(p => p.id != (int)message[1])) break;
                peer.room.master = (int)message[1];
                SendToRoom(peer, true, "master", peer.room.master);
                break;
        }
    }

    void Join(Peer peer, Room room)
    {
        peer.id = room.nextId++;
        if (room.peers.Count == 0) room.master = peer.id;
        SendToRoom(room, null, "playerJoined", peer.id, peer.nick, peer.props);
        room.peers.Add(peer);
        peer.room = room;
        object[] players = room.peers.Select(p => (object)new object[] { p.id, p.nick, p.props }).ToArray();
        Send(peer, "joined", room.name, room.props, peer.id, room.master, players);
        foreach (Tuple<int, object[]> rpc in room.buffer) Send(peer, rpc.Item2);
    }

    void Leave(Peer peer)
    {
        Room room = peer.room;
        if (room == null) return;
        room.peers.Remove(peer);
        room.buffer.RemoveAll(rpc => rpc.Item1 == peer.id);
        SendToRoom(room, null, "playerLeft", peer.id);
        if (room.peers.Count == 0) rooms.Remove(room.name);
        else if (room.master == peer.id)
        {
            room.master = room.peers.Min(p => p.id);
            SendToRoom(room, null, "master", room.master);
        }
        peer.room = null;
        peer.id = -1;
    }

    void SendToRoom(Peer sender, bool toSender, params object[] message)
    {
        if (sender.room != null) SendToRoom(sender.room, toSender ? null : sender, message);
    }

    void SendToRoom(Room room, Peer except, params object[] message)
    {
        foreach (Peer peer in room.peers.Where(p => p != except)) Send(peer, message);
    }

    static void Send(Peer peer, params object[] message)
    {
        try { Protocol.Send(peer.stream, message); }
        catch (IOException) { }
    }
}
