// Stand-in for Photon PUN (Photon.Pun, Photon.Realtime, ExitGames.Client.Photon): one client in this
// process, with no server and no traffic. Connecting and joining finish on the next frame, callbacks
// come from a dispatch object that outlives scene loads, and RPCs run here at once.
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Reading a missing key through the indexer throws KeyNotFoundException here, as Dictionary
    /// does, whereas Photon's Hashtable indexer returns null for it.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
    }
}

namespace ExitGames.Client.Photon.StructWrapping
{
    public static class StructWrapperUtility
    {
        public static bool TryGetValue<T>(this Hashtable table, object key, out T value)
        {
            var found = table.TryGetValue(key, out var o) && o is T;
            value = found ? (T)o : default;
            return found;
        }
    }
}

namespace Photon.Realtime
{
    public enum LobbyType : byte
    {
        Default
    }

    public enum DisconnectCause
    {
        None
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new(null, LobbyType.Default);

        /// <summary>No server keeps lobbies, so neither value is used.</summary>
        public TypedLobby(string name, LobbyType type)
        {
        }
    }

    public class RoomOptions
    {
        public int MaxPlayers;
    }

    public class Room
    {
        public Room(string name, int maxPlayers) => (Name, MaxPlayers) = (name, maxPlayers);

        public string Name { get; }
        public int MaxPlayers { get; }
        public int MasterClientId { get; internal set; } = 1;
        public Dictionary<int, Player> Players { get; } = new();
        public int PlayerCount => Players.Count;

        /// <summary>Host side: another client enters this room.</summary>
        public Player AddPlayer(string nickName)
        {
            var player = new Player(Players.Keys.Max() + 1, nickName);
            Players[player.ActorNumber] = player;
            Photon.Pun.PhotonNetwork.Later(null, t => t.OnPlayerEnteredRoom(player));
            return player;
        }
    }

    public class Player
    {
        public Player(int actorNumber, string nickName) => (ActorNumber, NickName) = (actorNumber, nickName);

        public int ActorNumber { get; internal set; }
        public string NickName { get; set; }
        public Hashtable CustomProperties { get; } = new();
        public bool IsMasterClient => Photon.Pun.PhotonNetwork.CurrentRoom?.MasterClientId == ActorNumber;

        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            // A null value is stored as an entry here, whereas PUN removes a key set to null; no
            // properties-updated callback is raised either, unlike PUN.
            foreach (var p in propertiesToSet) CustomProperties[p.Key] = p.Value;
            return true;
        }

        public string ToStringFull() =>
            $"#{ActorNumber:00} '{NickName}' {{{string.Join(", ", CustomProperties.Select(p => $"{p.Key}={p.Value}"))}}}";
    }
}

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
        AllBuffered,
        OthersBuffered,
        AllViaServer,
        AllBufferedViaServer
    }

    public class PunRPC : Attribute
    {
    }

    public struct PhotonMessageInfo
    {
        public PhotonMessageInfo(Player sender, PhotonView view) => (Sender, photonView) = (sender, view);
        public Player Sender { get; }
        public PhotonView photonView { get; }
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    /// <summary>Written by one client; what it holds is read back through a stream made for reading.</summary>
    public class PhotonStream
    {
        private readonly List<object> _data;
        private int _read;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            _data = new List<object>(incomingData ?? Array.Empty<object>());
        }

        public bool IsWriting { get; }
        public void SendNext(object obj) => _data.Add(obj);
        public object ReceiveNext() => _data[_read++];
        public object[] ToArray() => _data.ToArray();
    }

    public class PhotonView : MonoBehaviour
    {
        public Player Owner { get; internal set; }

        /// <summary>The owner, or the master client for a room or scene object.</summary>
        public Player Controller => Owner ?? PhotonNetwork.MasterClient;

        public bool IsMine => Owner is null ? PhotonNetwork.IsMasterClient : Owner == PhotonNetwork.LocalPlayer;

        public void TransferOwnership(Player newOwner) => Owner = newOwner;

        /// <summary>Targets that include this client run here at once; the others reach nobody.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (target is RpcTarget.Others or RpcTarget.OthersBuffered ||
                target == RpcTarget.MasterClient && !PhotonNetwork.IsMasterClient) return;
            var info = new PhotonMessageInfo(PhotonNetwork.LocalPlayer, this);
            foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                var method = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(PunRPC)));
                // A name with no [PunRPC] method on any behaviour of the object is skipped
                // silently here, while PUN logs an error for an RPC it cannot find.
                if (method == null) continue;
                var last = method.GetParameters().LastOrDefault();
                var args = last?.ParameterType == typeof(PhotonMessageInfo) ? parameters.Append(info).ToArray() : parameters;
                method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    public static class PunExtensions
    {
        public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable() => PhotonNetwork.targets.Add(this);
        public virtual void OnDisable() => PhotonNetwork.targets.Remove(this);
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    /// <summary>PUN's own object: runs the callbacks once a frame and survives scene loads.</summary>
    internal class PhotonHandler : MonoBehaviour
    {
        private void Update() => PhotonNetwork.Dispatch();
    }

    public static class PhotonNetwork
    {
        private enum State
        {
            Disconnected,
            Connecting,
            ConnectedToMaster,
            Joining,
            Joined
        }

        internal static readonly List<MonoBehaviourPunCallbacks> targets = new();
        private static readonly List<(int frame, Action action)> s_queue = new();
        private static PhotonHandler s_handler;
        private static State s_state;
        private static bool s_offlineMode;

        public static Player LocalPlayer { get; private set; } = new(-1, "");
        public static Room CurrentRoom { get; private set; }
        public static string GameVersion { get; set; }
        public static bool AutomaticallySyncScene { get; set; }
        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static bool IsConnected => s_state >= State.ConnectedToMaster;
        public static bool IsConnectedAndReady => s_state is State.ConnectedToMaster or State.Joined;
        public static bool InRoom => s_state == State.Joined;
        public static bool IsMasterClient => InRoom && LocalPlayer.IsMasterClient;
        public static Player MasterClient => CurrentRoom?.Players.GetValueOrDefault(CurrentRoom.MasterClientId);

        /// <summary>Offline mode connects at once, with no server.</summary>
        public static bool OfflineMode
        {
            get => s_offlineMode;
            set
            {
                s_offlineMode = value;
                if (!value) return;
                s_state = State.ConnectedToMaster;
                Later(null, t => t.OnConnectedToMaster());
            }
        }

        public static bool ConnectUsingSettings()
        {
            s_state = State.Connecting;
            Later(() => s_state = State.ConnectedToMaster, t => t.OnConnectedToMaster());
            return true;
        }

        /// <summary>No server holds other rooms, so the room is made; the local player is actor 1, the master.</summary>
        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            s_state = State.Joining;
            Later(() =>
            {
                CurrentRoom = new Room(roomName, roomOptions.MaxPlayers);
                LocalPlayer.ActorNumber = 1;
                CurrentRoom.Players[1] = LocalPlayer;
                s_state = State.Joined;
            }, t => t.OnJoinedRoom());
            return true;
        }

        /// <summary>
        /// No room is required here; PUN refuses to instantiate and logs an error when the client
        /// is not in a room.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation) =>
            Spawn(prefabName, position, rotation, LocalPlayer);

        public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation)
        {
            if (IsMasterClient) return Spawn(prefabName, position, rotation, null);
            Debug.LogError("Only the master client can instantiate room objects.");
            return null;
        }

        private static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, Player owner)
        {
            var made = Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
            foreach (var view in made.GetComponentsInChildren<PhotonView>()) view.Owner = owner;
            return made;
        }

        /// <summary>
        /// Only this client loads the scene and AutomaticallySyncScene is not consulted, while in
        /// PUN, with that flag set, the other clients follow the master's load.
        /// </summary>
        public static void LoadLevel(int levelNumber) => SceneManager.LoadScene(levelNumber);

        internal static void Later(Action change, Action<MonoBehaviourPunCallbacks> callback)
        {
            if (s_handler == null)
            {
                s_handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
                Object.DontDestroyOnLoad(s_handler);
            }
            s_queue.Add((Time.frameCount, () =>
            {
                change?.Invoke();
                targets.ToList().ForEach(callback);
            }));
        }

        internal static void Dispatch()
        {
            foreach (var item in s_queue.Where(i => i.frame < Time.frameCount).ToList())
            {
                s_queue.Remove(item);
                item.action();
            }
        }

        internal static void Reset()
        {
            targets.Clear();
            s_queue.Clear();
            (s_handler, s_state, s_offlineMode) = (null, State.Disconnected, false);
            (LocalPlayer, CurrentRoom, GameVersion, AutomaticallySyncScene) = (new Player(-1, ""), null, null, false);
        }
    }
}
