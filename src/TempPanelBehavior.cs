/*
 * Drives the lobby panel. It switches between the main and name-entry panels, colors a status icon
 * by connection stage, rebuilds the player list from the current room and runs the ready
 * countdown. Ready updates arrive as a player index and a flag. When every entry is ready, a
 * coroutine counts down from 3, and the master client then loads scene 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class PanelStatusEvent : UnityEvent<TempPanelBehavior.StatusStages>
{
}

[Serializable]
public class SendBoolEvent : UnityEvent<bool>
{
    
}

public class UpdateReady : UnityEvent<bool, int>
{
    
}

public class TempPanelBehavior : MonoBehaviour
{
    InitializeNetwork _initializeNetwork;
    public Image backgroundSprite;

    [Tooltip("This will only be activated when connected to a room.")] 
    public GameObject roomElements;

    public UnityEvent audioOnReady;

#region Connection Status
    public enum StatusStages
    {
        Initial,
        Connecting,
        JoiningRoom,
        Ready,
        Bad
    }

    [Header("Connection Status")]
    public StatusStages status;
    
    [Serializable]
    public struct StatusAssetCache
    {
        public Color initial;
        public Color connecting;
        public Color joiningRoom;
        public Color ready;
        public Color bad;

        public List<Color> colors;

        public Image statusIcon;

        /// <summary>
        /// colors must be in StatusStages order, because SetStatus uses the enum value as the
        /// index. Calling this twice appends duplicates.
        /// </summary>
        public void initializeColors()
        {
            colors.Add(initial);
            colors.Add(connecting);
            colors.Add(joiningRoom);
            colors.Add(ready);
            colors.Add(bad);
        }
    }

    public StatusAssetCache assetCache;
#endregion

#region Panel Controller
    
    public enum Panels
    {
        Main,
        GetName,
    }

    [Header("Active Panel Controller")]
    public List<GameObject> panels;
    public Panels activePanel
    {
        get
        {
            return _activePanel;
        }
        set
        {
            _activePanel = value;
            // Assigning the property refreshes panel visibility; writing the backing field alone
            // does not.
            UpdatePanels();
        }
    }
    [SerializeField]private Panels _activePanel;
    
#endregion

#region Player Name
    
    [Header("Player Name")]
    public TMP_InputField inputPlayerName;
    public TextMeshProUGUI textNametag;
    public Button buttonConfirmName;
    public Toggle toggleReady;

#endregion

    [Header("No Category Yet")] 
    
    public Text countDownText;
    public GameObject playerEntry;
    public List<GameObject> playerEntries;
    public Transform playerListTransform;
    public Dictionary<int, Player> playersInRoom;
    int _coreCountdown;
    IEnumerator _coroutine;

    public UnityEvent CountDownTrigger;
    void Update() {
        // Spins the background by 10 degrees per second.
        backgroundSprite.rectTransform.Rotate(0, 0, -10 * Time.deltaTime);
    }
    private void Awake()
    {
        // Initial mode assigns Main through the property. That re-enters UpdatePanels with Initial
        // false and shows only the first panel.
        UpdatePanels(true);
        _initializeNetwork = GetComponent<InitializeNetwork>();
        assetCache.initializeColors();
    }

    public void RequestName()
    {
        activePanel = Panels.GetName;
        inputPlayerName.Select();
        InputUpdated();
    }
    
    public void SetNameFromInput()
    {
        PlayerPrefs.SetString("name", inputPlayerName.text);
        PlayerPrefs.Save();
        activePanel = Panels.Main;
        if (PhotonNetwork.InRoom)
        {
            // When already in a room, only the nickname changes. Otherwise, ConnectToPhoton
            // rereads the name just saved and starts connecting.
            _initializeNetwork.UpdateNickname(inputPlayerName.text);
        }
        else
        {
            _initializeNetwork.ConnectToPhoton();
        }
    }

    public void SetNametag()
    {
        textNametag.text = PhotonNetwork.NickName;
    }

    public void UpdatePlayerlist()
    {
        foreach (var entry in playerEntries)
        {
            Destroy(entry);
        }
        playerEntries.Clear();
        // Entries follow the enumeration order of the room's player dictionary, and SetReadyUp
        // indexes this list by position.
        playersInRoom = PhotonNetwork.CurrentRoom.Players;
        foreach (var player in playersInRoom)
        {
            var entry = Instantiate(playerEntry);
            entry.transform.SetParent(playerListTransform);
            // The scale is reset after parenting so the entry keeps unit scale under the list.
            entry.transform.localScale = Vector3.one;

            var instanceEntry = entry.GetComponent<PlayerEntry>();
            
            instanceEntry.Nickname = player.Value.NickName;

            instanceEntry.isMaster = player.Value.IsMasterClient;
            playerEntries.Add(entry);
        }
    }

    public void InputUpdated()
    {
        // The button accepts 4 to 14 characters, which is narrower than NameIsGood's 3 to 16. A
        // 3-letter name passes NameIsGood but cannot be confirmed here.
        buttonConfirmName.interactable = inputPlayerName.text.Length > 3 && inputPlayerName.text.Length < 15;
    }

    #region Panel Controls

    private void UpdatePanels(bool Initial = false)
    {
        if (!Initial)
        {
            var i = 0;
            foreach (var panel in panels)
            {
                Debug.Log($"Updating Panel: {i} | {activePanel} | {(int)activePanel}");
                // The panels list order must match the Panels enum, with index 0 as Main and 1 as
                // GetName.
                panel.SetActive( i == (int)activePanel);
                i += 1;
            }
        }
        else
        {
            activePanel = Panels.Main;
        }
    }

    #endregion

    public void SetStatus(StatusStages status)
    {
        Debug.Log($"Current Status: {status}");
        // The stage value is the index into colors; for example, Ready (3) picks the ready color.
        assetCache.statusIcon.color = assetCache.colors[(int)status];
        roomElements.SetActive(status == StatusStages.Ready);
    }

    public void SetReadyUp(int i, bool isReady)
    {
        countDownText.text = "Waiting for players...";
        if (isReady)
        {
            audioOnReady.Invoke();
        }
        // i comes from the sender's actor number minus one, so it must fall inside the list, or
        // the index throws.
        var entry = playerEntries[i].GetComponent<PlayerEntry>();
        if (entry != null)
        {
            entry.SetReady(isReady);   
        }
        else {
            Debug.Log("Entry wasn't found!");
        }


        if (AllReady())
        {
            Debug.Log("Confirmed all players are ready.");
            // Stopping the earlier coroutine first keeps two countdowns from running at once when
            // ready states change again.
            if (_coroutine != null) { StopCoroutine(_coroutine); }
            _coreCountdown = 3;
            _coroutine = Wait(0.75f);
            StartCoroutine(_coroutine);
        }
        else
        {
            Debug.Log("Not ready!");
            if (_coroutine != null) { StopCoroutine(_coroutine); };
        }
    }

    IEnumerator Wait(float waitTime)
    {
        // With _coreCountdown at 3 and 0.75 s steps, the text shows 3, 2 and 1. The loop then runs
        // once more at 0 without text, so the game starts after four waits, about 3 seconds.
        while (_coreCountdown >= 0)
        {
            yield return new WaitForSeconds(waitTime);
            Debug.Log(_coreCountdown);
            if (_coreCountdown > 0)
            {
                CountDownTrigger.Invoke();
                countDownText.text = $"Match in {_coreCountdown}..";
            }
            _coreCountdown -= 1;
        }
        Debug.Log("START GAME");

        countDownText.text = "GOOD LUCK!";
        // Only the master client loads level 2, and AutomaticallySyncScene, set in
        // InitializeNetwork, brings the other clients along.
        if (PhotonNetwork.IsMasterClient)
        {
            PhotonNetwork.LoadLevel(2);
        }
    }

    public void PlayOffline()
    {
        SceneManager.LoadScene(1);
    }

    public bool AllReady()
    {
        // An empty list counts as all ready.
        var allReady = true;

        foreach (var child in playerEntries)
        {
            if (!child.GetComponent<PlayerEntry>().isReady)
            {
                allReady = false;
            }
        }
        return allReady;
    }
    
}
