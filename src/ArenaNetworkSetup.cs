/*
 * Runs a debug connection to Photon from inside the Arena. UI input fields supply a nickname and a
 * room name, and DebugConnect connects with the project settings. Once the master server answers,
 * OnConnectedToMaster joins or creates that room in the default lobby. On joining, a "~#" marker
 * in the nickname becomes the local actor number. RunTest logs the state and raises
 * ConnectionEstablished or ConnectionFailed. SetName and SetRoom must run before the room is
 * joined, because the callbacks read the stored strings.
 */
using System;
using System.Linq;
using ExitGames.Client.Photon.StructWrapping;
using Photon.Pun;
using Photon.Realtime;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static Photon.Pun.PhotonNetwork;

public class ArenaNetworkSetup : MonoBehaviourPunCallbacks
{
    private const string LogPrefix = "~connect";
    private string _playerNickname;

    [Tooltip("Parameters used for connecting directly from within the Arena. Nothing more.")]
    private string _debugRoomName;

    private readonly string _connectTest = "Existing Connection: ";
    private readonly string _roomTest = "Room: ";
    private readonly string _pass = "Pass";
    private readonly string _fail = "Fail";

    /// <summary>
    /// DebugConnect sets this after its first connect, so any later call raises ConnectionFailed
    /// instead of connecting again.
    /// </summary>
    private bool _secondAttempt;
    public int maxPlayers;

    public UnityEvent ConnectionEstablished;
    public UnityEvent ConnectionFailed;
    public UnityEvent JoiningRoom;
    public UnityEvent FailState;

    public void SetName(TMP_InputField input)
    {
        _playerNickname = input.text;
    }

    public void SetRoom(TMP_InputField input)
    {
        _debugRoomName = input.text;
    }

    public void TestConnection()
    {
        RunTest(Test.IsConnection);
    }

    private void RunTest(Test test)
    {
        var isConnectionTest = test == Test.IsConnection;
        // IsConnectedAndReady and InRoom come from the static PhotonNetwork import.
        var passed = isConnectionTest ? IsConnectedAndReady : InRoom;

        var testLabel = isConnectionTest ? _connectTest : _roomTest;
        // Example: a room test that passes logs "~connectRoom: Pass".
        var final = passed ? testLabel + _pass : testLabel + _fail;
        Debug.Log(LogPrefix + final);
        // On the connection test, a failed check invokes ConnectionFailed and a passed check
        // invokes ConnectionEstablished.
        if (isConnectionTest)
        {
            if (!passed)
            {
                ReportFailedConnection();
                return;
            }

            Debug.Log("~connectExisting connection found!");
            ConnectionEstablished.Invoke();
            return;
        }

        // On the room test a failed check raises no event, and a pass raises
        // ConnectionEstablished.
        if (!passed)
            return;

        Debug.Log("~connectConnection Established!");
        ConnectionEstablished.Invoke();
    }

    private void ReportFailedConnection()
    {
        ConnectionFailed.Invoke();
    }

    public void DebugConnect()
    {
        if (_secondAttempt)
        {
            ReportFailedConnection();
            return;
        }

        ConnectUsingSettings();
        _secondAttempt = true;
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("~connectConnected to Photon using settings");
        // Join or create the room in the default lobby after connecting with Photon network
        var options = new RoomOptions();
        JoinOrCreateRoom(_debugRoomName, options, TypedLobby.Default);
        // JoiningRoom fires as soon as the join is requested, before OnJoinedRoom confirms it.
        JoiningRoom.Invoke();
        base.OnConnectedToMaster();
    }

    public override void OnJoinedRoom()
    {
        // Example: "Player~#" for actor number 2 becomes "Player2".
        if (_playerNickname.Contains("~#"))
        {
            // Set the debug player name to PlayerX, where X is the current player ID.
            _playerNickname = _playerNickname.Replace("~#", LocalPlayer.ActorNumber.ToString());
        }

        // NickName is the static PhotonNetwork property, which sets the name the network uses for
        // this player.
        NickName = _playerNickname;
        Debug.Log("~connectJoined " + CurrentRoom.Name + " as " + NickName + "...");
        RunTest(Test.InRoom);
        base.OnJoinedRoom();
    }

    private enum Test
    {
        IsConnection,
        InRoom
    }
}
