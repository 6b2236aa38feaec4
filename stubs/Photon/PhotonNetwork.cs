// Stand-in for the Photon Unity Networking (PUN classic) client: PhotonNetwork, PhotonPlayer,
// PhotonView, RoomOptions, [PunRPC] and Photon.PunBehaviour, talking to the game server stand-in
// (stubs/PhotonServer) at PHOTON_SERVER (host:port, default localhost:5055). What the server sends
// is handled at the start of each frame, and PUN's callbacks are sent by name to the scene.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ExitGames.Client.Photon;
using PhotonStandIn;
using UnityEngine;

public enum PhotonTargets { All, AllBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class RoomOptions
{
    public bool IsVisible = true;
    public bool IsOpen = true;
    public byte MaxPlayers;
    public Hashtable CustomRoomProperties = new Hashtable();
    public string[] CustomRoomPropertiesForLobby;
}

public class Room
{
    public string Name { get; internal set; }
    public Hashtable CustomProperties { get; internal set; }
}

public class PhotonPlayer
{
    readonly bool isLocal;
    string nickName = string.Empty;

    internal PhotonPlayer(bool isLocal, int id, string nickName, Hashtable properties)
    {
        this.isLocal = isLocal;
        ID = id;
        this.nickName = nickName;
        Merge(properties);
    }

    public int ID { get; internal set; }
    public Hashtable CustomProperties { get; } = new Hashtable();

    public string NickName
    {
        get { return nickName; }
        set
        {
            nickName = value;
            if (isLocal) PhotonNetwork.Send("nick", value);
        }
    }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        Merge(propertiesToSet);
        if (isLocal) PhotonNetwork.Send("props", propertiesToSet);
    }

    /// <summary>
    /// A null value stays as a null entry, whereas PUN removes keys set to null.
    /// </summary>
    internal void Merge(Hashtable properties)
    {
        foreach (KeyValuePair<object, object> pair in properties) CustomProperties[pair.Key] = pair.Value;
    }

    public PhotonPlayer GetNext()
    {
        PhotonPlayer[] players = PhotonNetwork.playerList.OrderBy(p => p.ID).ToArray();
        return players.FirstOrDefault(p => p.ID > ID) ?? players.FirstOrDefault();
    }

    public static PhotonPlayer Find(int ID)
    {
        return PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ID);
    }
}

public class PhotonView : Component
{
    internal static PhotonView sceneView;

    public PhotonView()
    {
        sceneView = this;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (PhotonNetwork.room == null)
        {
            Debug.Log("RPC " + methodName + " not sent: not in a room");
            return;
        }
        bool viaServer = target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer;
        if (!viaServer) Execute(methodName, parameters);
        PhotonNetwork.Send("rpc", methodName, parameters, viaServer, target == PhotonTargets.AllBuffered || target == PhotonTargets.AllBufferedViaServer);
    }

    internal void Execute(string methodName, object[] parameters)
    {
        foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetCustomAttribute<PunRPC>() != null && m.GetParameters().Length == parameters.Length);
            if (method == null) continue;
            // Mismatched arguments are converted with Convert.ChangeType. PUN does not convert
            // them and reports no matching method instead.
            object[] args = method.GetParameters().Select((p, i) => parameters[i] == null || p.ParameterType.IsInstanceOfType(parameters[i]) ? parameters[i] : Convert.ChangeType(parameters[i], p.ParameterType)).ToArray();
            Engine.Guard(() => method.Invoke(behaviour, args));
            return;
        }
        Debug.Log("PhotonView has no [PunRPC] method " + methodName + " that takes " + parameters.Length + " argument(s)");
    }
}

public static class PhotonNetwork
{
    class Connection
    {
        public NetworkStream stream;
        public readonly ConcurrentQueue<object[]> incoming = new ConcurrentQueue<object[]>();
        public readonly SemaphoreSlim arrived = new SemaphoreSlim(0);
        public int sent, acknowledged;
        public volatile bool closed;
    }

    static Connection connection;
    static List<PhotonPlayer> players = new List<PhotonPlayer>();

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(true, -1, string.Empty, new Hashtable());
    public static Room room { get; private set; }
    public static PhotonPlayer masterClient { get; private set; }
    public static PhotonPlayer[] playerList { get { return players.ToArray(); } }
    public static bool isMasterClient { get { return room != null && masterClient == player; } }

    /// <summary>
    /// gameVersion is ignored. An unreachable server makes the TcpClient constructor throw, rather
    /// than leading to PUN's failed-connection callback.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connection != null) connection.stream.Close();
        player = new PhotonPlayer(true, -1, string.Empty, new Hashtable());
        players = new List<PhotonPlayer>();
        room = null;
        masterClient = null;
        string[] address = (Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "localhost:5055").Split(':');
        Connection opened = new Connection();
        TcpClient client = new TcpClient(address[0], int.Parse(address[1])) { NoDelay = true };
        opened.stream = client.GetStream();
        connection = opened;
        new Thread(() =>
        {
            object[] message;
            while ((message = Protocol.Receive(opened.stream)) != null)
            {
                if ((string)message[0] == "ack") Interlocked.Increment(ref opened.acknowledged);
                else opened.incoming.Enqueue(message);
                opened.arrived.Release();
            }
            opened.closed = true;
            opened.arrived.Release();
        }) { IsBackground = true }.Start();
        opened.incoming.Enqueue(new object[] { "connected" });
        Engine.BeforeFrame -= Dispatch;
        Engine.BeforeFrame += Dispatch;
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, object typedLobby)
    {
        // typedLobby and CustomRoomPropertiesForLobby are not sent. In PUN they choose the lobby
        // and the properties that lobby listings show.
        return Send("create", roomName, roomOptions.CustomRoomProperties, roomOptions.IsVisible, roomOptions.IsOpen, roomOptions.MaxPlayers == 0 ? 255 : (int)roomOptions.MaxPlayers);
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        return Send("joinRandom", expectedCustomRoomProperties, (int)expectedMaxPlayers);
    }

    public static bool JoinRoom(string roomName)
    {
        return Send("join", roomName);
    }

    /// <summary>
    /// becomeInactive is ignored; in PUN it decides whether the player may stay in the room as
    /// inactive.
    /// </summary>
    public static bool LeaveRoom(bool becomeInactive)
    {
        if (room == null) return false;
        room = null;
        players = new List<PhotonPlayer>();
        masterClient = null;
        player.ID = -1;
        return Send("leave");
    }

    /// <summary>
    /// Does nothing and reports success, while PUN's version sends a request to leave the lobby.
    /// </summary>
    public static bool LeaveLobby()
    {
        return true;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        return Send("master", masterClientPlayer.ID);
    }

    internal static bool Send(params object[] message)
    {
        if (connection == null || connection.closed) return false;
        connection.sent++;
        Protocol.Send(connection.stream, message);
        return true;
    }

    /// <summary>Blocks until the server has sent something not yet handled, or the time is up.</summary>
    public static bool WaitForIncoming(int milliseconds)
    {
        return connection != null && (!connection.incoming.IsEmpty || connection.arrived.Wait(milliseconds));
    }

    /// <summary>PUN's message handling, run before each frame: what this client sent has come back first.</summary>
    static void Dispatch()
    {
        Connection current = connection;
        DateTime giveUp = DateTime.UtcNow.AddSeconds(5);
        while (Volatile.Read(ref current.acknowledged) < current.sent && !current.closed && DateTime.UtcNow < giveUp) current.arrived.Wait(100);
        while (current == connection && current.incoming.TryDequeue(out object[] message)) Handle(message);
    }

    static void Handle(object[] message)
    {
        string kind = (string)message[0];
        if (room == null && kind != "connected" && kind != "joined" && kind != "joinFailed" && kind != "left") return;
        switch (kind)
        {
            case "connected":
                Engine.Broadcast("OnConnectedToMaster");
                break;
            case "joined":
                room = new Room { Name = (string)message[1], CustomProperties = (Hashtable)message[2] };
                player.ID = (int)message[3];
                players = ((object[])message[5]).Cast<object[]>().Select(p => (int)p[0] == player.ID ? player : new PhotonPlayer(false, (int)p[0], (string)p[1], (Hashtable)p[2])).ToList();
                masterClient = PhotonPlayer.Find((int)message[4]);
                Engine.Broadcast("OnJoinedRoom");
                break;
            case "joinFailed":
                Debug.Log("Joining the room failed: " + message[2]);
                Engine.Broadcast((string)message[1] == "random" ? "OnPhotonRandomJoinFailed" : (string)message[1] == "room" ? "OnPhotonJoinRoomFailed" : "OnPhotonCreateRoomFailed");
                break;
            case "left":
                Engine.Broadcast("OnLeftRoom");
                break;
            case "playerJoined":
                PhotonPlayer joined = new PhotonPlayer(false, (int)message[1], (string)message[2], (Hashtable)message[3]);
                players.Add(joined);
                Engine.Broadcast("OnPhotonPlayerConnected", joined);
                break;
            case "playerLeft":
                PhotonPlayer left = PhotonPlayer.Find((int)message[1]);
                players.Remove(left);
                Engine.Broadcast("OnPhotonPlayerDisconnected", left);
                break;
            case "master":
                masterClient = PhotonPlayer.Find((int)message[1]);
                Engine.Broadcast("OnMasterClientSwitched", masterClient);
                break;
            case "props":
                PhotonPlayer.Find((int)message[1])?.Merge((Hashtable)message[2]);
                break;
            case "nick":
                PhotonPlayer changed = PhotonPlayer.Find((int)message[1]);
                if (changed != null) changed.NickName = (string)message[2];
                break;
            case "rpc":
                PhotonView.sceneView?.Execute((string)message[2], (object[])message[3]);
                break;
        }
    }
}

namespace Photon
{
    public class PunBehaviour : MonoBehaviour
    {
        public PhotonView photonView { get { return gameObject.GetComponent<PhotonView>(); } }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
    }
}
