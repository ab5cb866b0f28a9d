using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine and reads the log.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly List<string> Log = new();

    protected EngineTest()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Application.logMessageReceived += OnLog;
    }

    public void Dispose() => Application.logMessageReceived -= OnLog;

    private void OnLog(string condition, string stackTrace, LogType type) => Log.Add(condition);

    protected static void Frames(int count = 1)
    {
        for (var i = 0; i < count; i++) Engine.Frame(0.02f);
    }

    /// <summary>Loads the lobby scene, with a saved name or none.</summary>
    protected static TempPanelBehavior Lobby(string savedName = null)
    {
        if (savedName != null) PlayerPrefs.SetString("name", savedName);
        Scenes.Register();
        Engine.LoadScene(1);
        return GameObject.Find("Lobby").GetComponent<TempPanelBehavior>();
    }

    protected static void JoinRoom(int maxPlayers = 2, string name = "Alice")
    {
        PhotonNetwork.NickName = name;
        PhotonNetwork.ConnectUsingSettings();
        Frames();
        PhotonNetwork.JoinOrCreateRoom("Room", new RoomOptions { MaxPlayers = maxPlayers }, TypedLobby.Default);
        Frames();
    }

    /// <summary>Joins a room and loads the arena, which joins a team and spawns the drone.</summary>
    protected static GameObject Arena()
    {
        Scenes.Register();
        JoinRoom();
        Engine.LoadScene(2);
        return GameObject.FindWithTag("Camera_Target").transform.parent.gameObject;
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Xunit.Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");
}
