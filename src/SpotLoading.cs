/*
 * Runs team selection after each scene load. The component starts disabled; when enabled, it
 * switches input to the UI map and waits on the blue team first. LocalConfirm sends the team
 * currently being waited on, once, as a buffered RPC. Every client adds the sender to the matching
 * GameController list. When that team reaches _teamSize, the waiting team moves from blue to red.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(GameController))]
public class SpotLoading : MonoBehaviourPun
{
    public enum SpotType
    {
        Blue,
        Red
    }

    [SerializeField] SpotType _spotWaiting;
    [SerializeField ]bool _joinedTeam;
    [SerializeField] int _teamSize;
    
    public void Awake()
    {
        this.enabled = false;
    }
    
    public void OnEnable()
    {
        Debug.Log("Now choosing teams!");
        GetComponent<PlayerInput>().SwitchCurrentActionMap("UI");
        _spotWaiting = SpotType.Blue;
    }

    public void LocalConfirm()
    {
        // Each client confirms only once, because the flag is never reset here and so persists
        // across later enables.
        if (!this.enabled || _joinedTeam) { return; }
        _joinedTeam = true;
        photonView.RPC(nameof(OnJoinedTeam), RpcTarget.AllBuffered, _spotWaiting);
    }

    [PunRPC]
    private void OnJoinedTeam(SpotType team, PhotonMessageInfo info)
    {
        Debug.Log(info.Sender?.ToStringFull());
        // A null sender skips the team update.
        if (info.Sender == null) { return; }
        Debug.Log($"Team Update: {info.Sender.NickName} | {info.Sender.ActorNumber} has joined the {team} team.");
        switch (team)
        {
            case SpotType.Blue:
                GameController.gameController.BlueTeam.Add(info.Sender);
                break;
            case SpotType.Red:
                GameController.gameController.RedTeam.Add(info.Sender);
                break;
        }
        // The check uses >=, so every join to a team already at capacity runs NextStep again.
        if (!TeamFull(team)) { return; }
        Debug.Log($"Team {team} is full.");
        NextStep();
    }

    bool TeamFull(SpotType team)
    {
        return team switch
        {
            SpotType.Blue => GameController.gameController.BlueTeam.Count >= _teamSize,
            SpotType.Red => GameController.gameController.RedTeam.Count >= _teamSize,
            _ => false
        };
    }

    void NextStep()
    {
        switch (_spotWaiting)
        {
            case SpotType.Blue:
                _spotWaiting = SpotType.Red;
                Debug.Log($"Waiting on Team {_spotWaiting}...");
                break;
            case SpotType.Red:
                Debug.Log("All Teams Ready.");
                break;
        }
    }
}
