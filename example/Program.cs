using System;
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The start: plays one match on the engine stand-in. The player's name comes from the first
/// argument (or standard input) when the lobby asks for one; the player readies up, joins a team,
/// spawns and fires at the arena's target until it is destroyed.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Register();
        Engine.LoadScene(0);
        if (!RunUntil(() => GameObject.Find("Lobby") != null)) return 1;
        var lobby = GameObject.Find("Lobby").GetComponent<TempPanelBehavior>();
        if (!RunUntil(() => PhotonNetwork.InRoom || lobby.panels[1].activeSelf)) return 1;
        while (!PhotonNetwork.InRoom && lobby.panels[1].activeSelf)
        {
            Console.WriteLine("Player name (4 to 14 characters):");
            lobby.inputPlayerName.text = args.Length > 0 ? args[0] : Console.ReadLine() ?? "";
            if (lobby.buttonConfirmName.interactable) lobby.buttonConfirmName.onClick.Invoke();
            else if (args.Length > 0 || Console.In.Peek() < 0) return 1;
        }
        if (!RunUntil(() => PhotonNetwork.InRoom)) return 1;

        lobby.toggleReady.isOn = true;
        var shown = "";
        if (!RunUntil(() =>
            {
                if (lobby.countDownText.text != shown) Debug.Log(shown = lobby.countDownText.text);
                return GameObject.FindWithTag("Camera_Target") != null;
            })) return 1;
        var drone = GameObject.FindWithTag("Camera_Target").transform.parent.gameObject;
        Debug.Log($"Team joined: {(byte)PhotonNetwork.LocalPlayer.CustomProperties["Team"]}; {drone.name} spawned");
        drone.GetComponent<DroneMovement>().onBulletFire.AddListener(() => Debug.Log("Shot fired"));
        GameObject.Find("Target").GetComponent<GenericTarget>().OnDestroyed.AddListener(() => Debug.Log("Target destroyed"));
        Pointer.current.position.value = new Vector2(Screen.width / 2f, Screen.height / 2f);
        return RunUntil(() =>
        {
            drone.SendMessage("OnFire", new InputValue(1f));
            return GameObject.Find("Target") == null;
        }) ? 0 : 1;
    }

    private static bool RunUntil(Func<bool> done, float seconds = 30)
    {
        for (var t = 0f; t < seconds; t += 0.02f)
        {
            if (done()) return true;
            Engine.Frame(0.02f);
        }
        Debug.LogError("The run stalled.");
        return false;
    }
}
