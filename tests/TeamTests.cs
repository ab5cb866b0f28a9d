/*
 * Tests team assignment over Photon in the test engine. Building the arena puts the local client
 * on the blue team, sets its Team property and fills both list texts. The master raises red-team
 * and finished events based on room size and join count. SpotLoading changes input maps on scene
 * load and fills GameController's teams as confirmations and RPCs arrive.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class TeamTests : EngineTest
{
    [Fact]
    public void ArenaJoinsOneTeamPerClientAndListsIt()
    {
        Arena();
        var teams = GameObject.Find("Teams");
        var manager = teams.GetComponent<TeamManager>();
        Assert.Equal(new[] { PhotonNetwork.LocalPlayer }, manager.blueTeam);
        Assert.Equal((byte)0, PhotonNetwork.LocalPlayer.CustomProperties["Team"]);
        var ui = teams.GetComponent<TeamUI>();
        Assert.Equal(("\\\\ Blue Team\nAlice", "Red Team //"), (ui.BlueList.text, ui.RedList.text));
        // A second join still leaves one blue entry, so the same player is not added twice.
        teams.GetComponent<TeamJoinController>().Join();
        Assert.Single(manager.blueTeam);
        // A client other than the master has empty lists and follows the master's count.
        manager.blueTeam.Clear();
        manager.photonView.RPC("SwitchTeams", RpcTarget.All, true);
        Assert.Equal(TeamManager.Teams.Blue, manager.pendingTeam);
    }

    [Fact]
    public void MasterFillsBlueThenRedByHalfTheRoom()
    {
        // Builds a new TeamManager for each case. It joins the first joins players of a room with
        // maxPlayers slots and players occupants, then returns the events raised, in order.
        string[] Joins(int maxPlayers, int players, int joins)
        {
            Engine.Reset();
            var events = new List<string>();
            TeamManager manager = null;
            Engine.Build(() =>
            {
                var go = new GameObject("Teams");
                go.AddComponent<PhotonView>();
                manager = go.AddComponent<TeamManager>();
                manager.BeginRedTeam.AddListener(() => events.Add("red"));
                manager.FinishedTeams.AddListener(() => events.Add("done"));
            });
            // A join made before any room exists must leave the blue team empty.
            manager.PlayerJoiningTeam(PhotonNetwork.LocalPlayer);
            Assert.Empty(manager.blueTeam);
            JoinRoom(maxPlayers);
            for (var i = 1; i < players; i++) PhotonNetwork.CurrentRoom.AddPlayer("P" + i);
            manager.FetchMaxPlayers();
            foreach (var player in PhotonNetwork.CurrentRoom.Players.Values.Take(joins)) manager.PlayerJoiningTeam(player);
            return events.ToArray();
        }

        Assert.Empty(Joins(8, 5, 3));
        Assert.Equal(new[] { "red" }, Joins(8, 5, 4));
        Assert.Empty(Joins(7, 4, 2));
        Assert.Equal(new[] { "red" }, Joins(7, 4, 3));
        Assert.Equal(new[] { "red", "done" }, Joins(2, 2, 2));
        Assert.Equal(new[] { "done" }, Joins(1, 1, 1));
        // Room capacity matters as well as headcount: four players in a seven-slot room raise red
        // on the third join, but four in an eight-slot room raise only done.
        Assert.Equal(new[] { "done" }, Joins(8, 4, 4));
        Assert.Equal(new[] { "done" }, Joins(8, 3, 3));
    }

    [Fact]
    public void SceneLoadOpensTheSpotChoice()
    {
        Engine.RegisterScene(3, () => { });
        JoinRoom();
        SpotLoading spot = null;
        Engine.Build(() =>
        {
            var go = new GameObject("GameController");
            go.AddComponent<PhotonView>();
            go.AddComponent<PlayerInput>();
            spot = go.AddComponent<SpotLoading>();
            // Writes a team size of one into the serialized private field.
            Scenes.Serialized(spot, "_teamSize", 1);
        });
        var input = spot.GetComponent<PlayerInput>();
        // A confirmation before scene 3 loads leaves the Player action map active.
        spot.LocalConfirm();
        Assert.Equal("Player", input.currentActionMap.name);
        Engine.LoadScene(3);
        Assert.Equal("UI", input.currentActionMap.name);
        // Two confirmations after the load put the local player on the blue team and log that red
        // is still waiting.
        spot.LocalConfirm();
        spot.LocalConfirm();
        var controller = GameController.gameController;
        Assert.Equal(new[] { PhotonNetwork.LocalPlayer }, controller.BlueTeam);
        Assert.Contains("Waiting on Team Red...", Log);
        spot.photonView.RPC("OnJoinedTeam", RpcTarget.All, SpotLoading.SpotType.Red);
        Assert.Equal(new[] { PhotonNetwork.LocalPlayer }, controller.RedTeam);
        Assert.Equal("All Teams Ready.", Log[^1]);
        // After frames pass and scene 3 loads again, the object holding the second GameController
        // must be gone.
        new GameObject("Duplicate").AddComponent<GameController>();
        Frames();
        Engine.LoadScene(3);
        Assert.Null(GameObject.Find("Duplicate"));
    }
}
