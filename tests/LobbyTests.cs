/*
 * Tests the boot and lobby scenes: the loading bar, the first-run name prompt and its saved name,
 * joining the Pie42 room and listing players, the ready countdown that loads the arena, and
 * offline mode. Tests load the lobby through Lobby, optionally with a saved name so the prompt is
 * skipped. They then advance whole frames and read the panel's fields. Several checks use Unity's
 * == null rather than Assert.Null, because a destroyed object is still a non-null C# reference.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : EngineTest
{
    [Fact]
    public void BootLoadsTheLobbyWhileTheBarFollowsProgress()
    {
        Scenes.Register();
        Engine.LoadScene(0);
        var bar = GameObject.Find("LoadingBar").GetComponent<Slider>();
        var seen = new List<double>();
        // Steps frames until the Lobby object exists, at most ten, recording the bar after each
        // one. The values rise by 0.3 per frame, and the bar is destroyed once the lobby has
        // loaded.
        for (var i = 0; i < 10 && GameObject.Find("Lobby") == null; i++)
        {
            Frames();
            seen.Add(Math.Round(bar.value, 2));
        }
        Assert.Equal(new[] { 0, 0.3, 0.6, 0.9 }, seen);
        Assert.NotNull(GameObject.Find("Lobby"));
        Assert.True(bar == null);
    }

    [Fact]
    public void AskedNameIsSavedFoundNextRunAndRenamesInRoom()
    {
        var panel = Lobby();
        Frames();
        // With no saved name, the naming panel is open and its input field has focus. Confirm
        // stays disabled until the name is valid.
        Assert.True(panel.panels[1].activeSelf);
        Assert.Same(panel.inputPlayerName.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.False(panel.buttonConfirmName.interactable);
        panel.inputPlayerName.text = "Alice";
        panel.buttonConfirmName.onClick.Invoke();
        Frames(3);
        Assert.True(panel.panels[0].activeSelf && !panel.panels[1].activeSelf);
        Assert.True(PhotonNetwork.InRoom);

        // The second load passes no saved name, so finding Alice shows that the confirm step
        // stored it.
        Engine.Reset();
        panel = Lobby();
        Frames(3);
        Assert.Contains("Found existing name: Alice", Log);
        Assert.Equal("Alice", panel.textNametag.text);
        // Renaming while in the room updates both the network nickname and the nametag.
        panel.GetComponent<InitializeNetwork>().UpdateNickname("Bob");
        Assert.Equal("Bob", PhotonNetwork.NickName);
        Assert.Equal("Bob", panel.textNametag.text);
    }

    [Fact]
    public void NameFieldTakesFourToFourteenAndNicknameThreeToSixteen()
    {
        var panel = Lobby("Alice");
        Frames(3);
        // The input field accepts 4 to 14 characters, while NameIsGood accepts 3 to 16. A rejected
        // nickname leaves the current one in place.
        foreach (var (length, accepted) in new[] { (3, false), (4, true), (14, true), (15, false) })
        {
            panel.inputPlayerName.text = new string('a', length);
            Assert.Equal(accepted, panel.buttonConfirmName.interactable);
        }
        var network = panel.GetComponent<InitializeNetwork>();
        Assert.Equal(new[] { false, true, true, false }, new[] { 2, 3, 16, 17 }.Select(n => network.NameIsGood(new string('a', n))));
        network.UpdateNickname("ab");
        Assert.Equal("Alice", PhotonNetwork.NickName);
    }

    [Fact]
    public void SavedNameConnectsJoinsPie42AndListsPlayers()
    {
        var panel = Lobby("Alice");
        var colours = new List<Color>();
        // The status icon is sampled over four frames. Distinct collapses the repeats, leaving the
        // three stages in order.
        for (var i = 0; i < 4; i++)
        {
            Frames();
            colours.Add(panel.assetCache.statusIcon.color);
        }
        var cache = panel.assetCache;
        Assert.Equal(new[] { cache.connecting, cache.joiningRoom, cache.ready }, colours.Distinct());
        // A saved name skips the prompt and joins Pie42, which is capped at two players. The local
        // player is listed as host and the new-player sound plays.
        Assert.Equal(("Pie42", 2), (PhotonNetwork.CurrentRoom.Name, PhotonNetwork.CurrentRoom.MaxPlayers));
        Assert.True(panel.roomElements.activeSelf);
        Assert.Equal("Alice", panel.textNametag.text);
        var entry = Assert.Single(panel.playerEntries).GetComponent<PlayerEntry>();
        Assert.Equal("// Alice", entry.text_nameDisplay.text);
        Assert.True(entry.ui_HostStatus.enabled);
        var source = panel.GetComponent<AudioSource>();
        Assert.True(source.isPlaying && source.clip == panel.GetComponent<InterfaceSounds>().NewPlayer);

        // When a second player joins, the list gains a non-host entry. The list transform then
        // holds exactly two entries, with no leftovers.
        PhotonNetwork.CurrentRoom.AddPlayer("Bob");
        Frames();
        Assert.Equal(new[] { "// Alice", "// Bob" }, panel.playerEntries.Select(e => e.GetComponent<PlayerEntry>().text_nameDisplay.text));
        Assert.False(panel.playerEntries[1].GetComponent<PlayerEntry>().ui_HostStatus.enabled);
        Assert.Equal(2, panel.playerListTransform.gameObject.GetComponentsInChildren<PlayerEntry>().Length);
    }

    [Fact]
    public void AllReadyCountsDownAndTheMasterLoadsTheArena()
    {
        var panel = Lobby("Alice");
        Frames(3);
        var source = panel.GetComponent<AudioSource>();
        var sounds = panel.GetComponent<InterfaceSounds>();
        panel.toggleReady.isOn = true;
        var entry = panel.playerEntries[0].GetComponent<PlayerEntry>();
        Assert.Equal(entry.rdy_Color, entry.background.color);
        Assert.Same(sounds.NewReady, source.clip);
        var shown = new List<(string text, float time)> { (panel.countDownText.text, Time.time) };
        // Runs frames until the arena's Target appears, capped at 200. Each change of countdown
        // text is stored with the time it first appeared.
        for (var i = 0; i < 200 && GameObject.Find("Target") == null; i++)
        {
            Frames();
            if (panel.countDownText.text != shown[^1].text) shown.Add((panel.countDownText.text, Time.time));
            if (panel.countDownText.text.StartsWith("Match")) Assert.Same(sounds.CountDown, source.clip);
        }
        Assert.Equal(new[] { "Waiting for players...", "Match in 3..", "Match in 2..", "Match in 1..", "GOOD LUCK!" },
            shown.Select(s => s.text));
        // Countdown steps are 0.75 s apart, and going from the waiting text to GOOD LUCK takes
        // about 3 s.
        Assert.Equal(0.75, shown[2].time - shown[1].time, 1);
        Assert.Equal(3, shown[4].time - shown[0].time, 1);
        Assert.NotNull(GameObject.Find("Target"));
    }

    [Fact]
    public void UnreadyBeforeTheEndStopsTheCountdown()
    {
        var panel = Lobby("Alice");
        Frames(3);
        panel.toggleReady.isOn = true;
        // Unreadying one second into the countdown cancels it. Four seconds later the waiting text
        // is back, no arena has loaded, and the entry shows its not-ready colour.
        Engine.Run(1);
        panel.toggleReady.isOn = false;
        Engine.Run(4);
        Assert.Equal("Waiting for players...", panel.countDownText.text);
        Assert.Null(GameObject.Find("Target"));
        var entry = panel.playerEntries[0].GetComponent<PlayerEntry>();
        Assert.Equal(entry.not_Color, entry.background.color);
    }

    [Fact]
    public void OfflineModeJoinsAsLocalPlayerAndHidesTheArenaIntro()
    {
        var panel = Lobby();
        // Offline mode is set before any frame runs, and the following frames join an offline room
        // as LocalPlayer.
        panel.GetComponent<InitializeNetwork>().offlineMode = true;
        Frames(3);
        Assert.True(PhotonNetwork.OfflineMode && PhotonNetwork.InRoom);
        Assert.Equal("LocalPlayer", PhotonNetwork.NickName);
        // PlayOffline destroys the panel component, but a Lobby object is still found. Loading the
        // arena afterwards keeps the intro director for one frame only.
        panel.PlayOffline();
        Frames();
        Assert.True(panel == null);
        Assert.NotNull(GameObject.Find("Lobby"));
        Engine.LoadScene(2);
        Assert.NotNull(GameObject.Find("UI_Director"));
        Frames();
        Assert.Null(GameObject.Find("UI_Director"));
    }
}
