/*
 * Tests the quick-connect panel from typing to joining a room. QuickConnect wires the button's
 * submit event into an ArenaNetworkSetup, and wires the setup's joining and established events
 * into a Status image. A light state and a DetectConnection object react to the same connection.
 * Every listener appends a short string to one shared list, so a test can check which signals
 * fired and in what order.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using Xunit;

public class ConnectTests : EngineTest
{
    /// <summary>
    /// Event names in arrival order, written by every listener. Tests clear it before each phase
    /// they check.
    /// </summary>
    private readonly List<string> _events = new();
    private DebugConnectButton _button;
    private ArenaNetworkSetup _setup;
    private Image _status;
    private HDAdditionalLightData _light;
    private DetectConnection _detect;

    /// <summary>The arena's quick-connect panel, wired as its scene wires it.</summary>
    private void QuickConnect()
    {
        Engine.Build(() =>
        {
            var go = new GameObject("Connect");
            go.AddComponent<Button>();
            _button = go.AddComponent<DebugConnectButton>();
            _button.tmpInputNickname = new GameObject("Nickname").AddComponent<TMP_InputField>();
            _button.tmpInputRoomName = new GameObject("RoomName").AddComponent<TMP_InputField>();
            (_button.nameCharLimit, _button.roomCharLimit) = (new Vector2Int(3, 12), new Vector2Int(3, 12));
            _setup = go.AddComponent<ArenaNetworkSetup>();
            // The submit handler copies both fields into the setup before DebugConnect, so the
            // connection uses the name and room just typed.
            _button.entrySubmit.AddListener(() =>
            {
                _setup.SetName(_button.tmpInputNickname);
                _setup.SetRoom(_button.tmpInputRoomName);
                _setup.DebugConnect();
            });
            _button.settingsValid.AddListener(valid => _events.Add("valid " + valid));
            _setup.JoiningRoom.AddListener(() => _events.Add("joining"));
            _setup.ConnectionEstablished.AddListener(() => _events.Add("established"));
            _setup.ConnectionFailed.AddListener(() => _events.Add("failed"));

            var status = new GameObject("Status").AddComponent<Status>();
            _status = status.gameObject.AddComponent<Image>();
            // Status holds its three colours in private serialized fields, so they are set by
            // field name here: red for offline, yellow for server, green for room.
            Scenes.Serialized(status, "_noConnection", new Color(1, 0, 0));
            Scenes.Serialized(status, "_serverConnected", new Color(1, 1, 0));
            Scenes.Serialized(status, "_roomConnected", new Color(0, 1, 0));
            _setup.JoiningRoom.AddListener(status.ServerConnect);
            _setup.ConnectionEstablished.AddListener(status.RoomConnected);
            var lightState = new GameObject("Light").AddComponent<TestArenaLightState>();
            _light = lightState.gameObject.AddComponent<HDAdditionalLightData>();
            (lightState.disconnectedColor, lightState.connectedColor) = (new Color(1, 0, 0), new Color(0, 0, 1));
            _detect = new GameObject("Detect").AddComponent<DetectConnection>();
            _detect.offlineIndicator = new GameObject("Offline");
        });
    }

    [Fact]
    public void QuickConnectJoinsTheTypedRoomAndNamesThePlayer()
    {
        QuickConnect();
        Frames();
        Assert.True(_detect.offlineIndicator.activeSelf);
        Assert.Equal((new Color(1, 0, 0), new Color(1, 0, 0)), (_status.color, _light.color));
        // The typed nickname is not kept as typed: the assertion further down expects the player
        // to be named Player1.
        _button.tmpInputNickname.text = "Player~#";
        _button.tmpInputRoomName.text = "Arena7";
        _button.ValidateEntry();
        _button.SubmitEntry();
        // One frame after submitting, only the server stage has been reached and Status is yellow.
        // The room join completes on the next frame.
        Frames();
        Assert.Equal(new Color(1, 1, 0), _status.color);
        Frames();
        Assert.Equal(("Arena7", "Player1"), (PhotonNetwork.CurrentRoom.Name, PhotonNetwork.NickName));
        Assert.Equal(new[] { "valid True", "joining", "established" }, _events);
        Assert.Equal((new Color(0, 1, 0), new Color(0, 0, 1)), (_status.color, _light.color));
        Assert.True(_detect.ConnectionDetected());
        Assert.False(_detect.offlineIndicator.activeSelf);

        // Calling DebugConnect again while already in a room raises only the failed event, with no
        // joining signal.
        _events.Clear();
        _setup.DebugConnect();
        Assert.Equal(new[] { "failed" }, _events);
    }

    [Fact]
    public void EntryLimitsAreInclusiveAndTheFailingFieldIsSelected()
    {
        QuickConnect();
        // Sets both fields to runs of the given lengths and validates them. It checks that exactly
        // one validity event fired, then returns the object the event system has selected.
        GameObject Check(int nickname, int room, bool valid)
        {
            _events.Clear();
            (_button.tmpInputNickname.text, _button.tmpInputRoomName.text) = (new string('n', nickname), new string('r', room));
            _button.ValidateEntry();
            Assert.Equal(new[] { "valid " + valid }, _events);
            return EventSystem.current.currentSelectedGameObject;
        }

        // Both limits are 3 to 12 inclusive. When both fields pass, the button itself gets focus;
        // a length of 2 or 13 fails.
        Assert.Equal(_button.gameObject, Check(3, 12, true));
        Assert.Equal(_button.gameObject, Check(12, 3, true));
        Assert.Equal(_button.tmpInputNickname.gameObject, Check(2, 5, false));
        Assert.Equal(_button.tmpInputRoomName.gameObject, Check(5, 13, false));
        // When both fields fail, the room field is the one selected.
        Assert.Equal(_button.tmpInputRoomName.gameObject, Check(13, 2, false));
    }

    [Fact]
    public void ConnectionTestAndEditorSubmit()
    {
        QuickConnect();
        Frames();
        // Testing before any connection exists reports failure both through the event and in the
        // log.
        _setup.TestConnection();
        Assert.Equal(new[] { "failed" }, _events);
        Assert.Contains("~connectExisting Connection: Fail", Log);

        _button.tmpInputRoomName.text = "Arena7";
        _button.autoConnectInEditor = true;
        _events.Clear();
        // The auto-connect flag alone does nothing outside the editor. Once Application.isEditor
        // is true, IfEditorSubmit fills the nickname and connects, and reaching the room takes two
        // frames.
        _button.IfEditorSubmit();
        Assert.Empty(_events);
        Application.isEditor = true;
        _button.IfEditorSubmit();
        Assert.Equal("Player~#", _button.tmpInputNickname.text);
        Frames(2);
        Assert.Equal("Player1", PhotonNetwork.NickName);

        _events.Clear();
        _setup.TestConnection();
        Assert.Equal(new[] { "established" }, _events);
        Assert.Contains("~connectExisting Connection: Pass", Log);
    }
}
