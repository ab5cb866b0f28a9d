/*
 * Connects to Photon with a saved player name, joins a fixed two-player room and reports progress
 * through UnityEvents. Start either connects or switches Photon to offline mode. Connecting
 * requires a stored name of 3 to 16 characters; otherwise getName is raised so a name can be
 * entered. OnConnectedToMaster then names the room and joins or creates it. The room callbacks
 * refresh the player list, play join audio and signal readiness.
 */
using Photon.Pun;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Random = UnityEngine.Random;
using UnityEngine.Events;

public class InitializeNetwork : MonoBehaviourPunCallbacks
{
    public bool offlineMode;
    string _playerName;
    string _roomName;

    public PanelStatusEvent updatePanelStatus;
    public UnityEvent getName;
    public UnityEvent setNametag;
    public UnityEvent updatePlayerList;
    public SendBoolEvent readyState;
    public UnityEvent audioNewPlayer;

    // Start is called before the first frame update
    void Start()
    {
        if (!offlineMode)
        {
            ConnectToPhoton();
        }
        else
        {
            PhotonNetwork.OfflineMode = true;
        }
        PhotonNetwork.AutomaticallySyncScene = true;
    }

    private void Awake()
    {
        PhotonNetwork.AutomaticallySyncScene = true;
    }

    public bool NameIsGood(string name)
    {
        // Lengths 3 and 16 pass, while 2 and 17 fail. A null name throws here, which is why
        // ConnectToPhoton checks for null first.
        if (name.Length < 3)
            return false;
        if (name.Length > 16)
            return false;
        return true;
    }
    
    public void UpdateNickname(string name)
    {
        Debug.Log("Updating name.");
        // A rejected name leaves the Photon nickname unchanged and raises nothing.
        if (NameIsGood(name)) { PhotonNetwork.NickName = name; setNametag.Invoke(); }
    }

    public void ConnectToPhoton()
    {
        Debug.Log("Connecting to Photon");
        if (PlayerPrefs.HasKey("name"))
        {
            _playerName = PlayerPrefs.GetString("name");
            
            // This is a workaround.
            // Refreshing the string catches the 'destroyed local hash...' issue with a null condition.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("name", _playerName);
            PlayerPrefs.Save();
            
            Debug.Log("Found existing name: " + _playerName);
        }
        
        // _playerName is still null if no name was ever saved, which sends control to getName.
        if (_playerName != null && NameIsGood(_playerName))
        {
            PhotonNetwork.GameVersion = "Test";
            PhotonNetwork.ConnectUsingSettings();
            UpdateStatus();
        }
        else
        {
            getName.Invoke();  
            Debug.Log("No existing name found. Requesting for one.");
        }
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("Connected");
        // Every client uses the same room name.
        SetRoomName("Pie42");
        ConnectToRoom();
        UpdateStatus();
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        Debug.Log(cause);
    }

    public override void OnLeftRoom()
    {
        Debug.Log("Lost connection to room.");
    }

    public void ConnectToRoom()
    {
        if (!offlineMode)
        {
            // Offline mode uses a fixed nickname instead of the saved one.
            UpdateNickname(_playerName);   
        }
        else
        {
            UpdateNickname("LocalPlayer");
        }
        
        // MaxPlayers of 2 caps the room, and the room name is also used as the lobby name.
        var roomOptions = new RoomOptions { MaxPlayers = 2 };
        var typedLobby = new TypedLobby(_roomName, LobbyType.Default);
        PhotonNetwork.JoinOrCreateRoom(_roomName, roomOptions, typedLobby);
    }
    
    public void SetRoomName(string name)
    {
        _roomName = name;
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        updatePlayerList.Invoke();
        audioNewPlayer.Invoke();
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        updatePlayerList.Invoke();
    }

    public override void OnJoinedRoom()
    {
        UpdateStatus();
        Debug.Log("Successfully connected to room.");
        updatePlayerList.Invoke();
        // readyState true is raised only after the room has been joined.
        readyState.Invoke(true);
        audioNewPlayer.Invoke();
    }

    public void UpdateStatus()
    {
        // These checks are not exclusive. When connected and ready outside a room, both
        // JoiningRoom and Ready are raised in that order, so listeners end on Ready.
        if (!PhotonNetwork.IsConnected)
        {
            updatePanelStatus.Invoke(TempPanelBehavior.StatusStages.Connecting);
        }
        if (PhotonNetwork.IsConnected && !PhotonNetwork.InRoom)
        {
            updatePanelStatus.Invoke(TempPanelBehavior.StatusStages.JoiningRoom);
        }
        if (PhotonNetwork.IsConnectedAndReady)
        {
            updatePanelStatus.Invoke(TempPanelBehavior.StatusStages.Ready);
        }
    }
}
