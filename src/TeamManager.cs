using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Fills Blue first, then Red, and raises BeginRedTeam and FinishedTeams as teams fill.
/// </summary>
public class TeamManager : MonoBehaviourPunCallbacks
{
    // Which players are on which team?
    public Teams pendingTeam;
    public List<Player> blueTeam;
    public List<Player> redTeam;
    public UnityEvent BeginRedTeam;
    public UnityEvent FinishedTeams;
    private int teamSize;

    public void PlayerJoiningTeam(Player player)
    {
        // Only the master client assigns teams; other clients add no players here.
        if (!PhotonNetwork.LocalPlayer.IsMasterClient) return;

        // The team is stored as a byte player property so every client can read it.
        player.SetCustomProperties(new Hashtable
        {
            { "Team", (byte)pendingTeam }
        });

        switch (pendingTeam)
        {
            case Teams.Blue:
                blueTeam.Add(player);
                break;
            case Teams.Red:
                redTeam.Add(player);
                break;
            default:
                Debug.Log("Invalid Game State!");
                break;
        }

        var allPlayersJoined = AllPlayersJoined();
        if (TeamFull(pendingTeam) || allPlayersJoined)
        {
            // Sent when the team is full or everyone in the room has a team. Buffered so late
            // joiners also switch pendingTeam; this runs on every client, the master included,
            // so it carries the master's count: only the master's team lists are filled.
            photonView.RPC("SwitchTeams", RpcTarget.AllBufferedViaServer, allPlayersJoined);
        }
    }

    [PunRPC]
    private void SwitchTeams(bool allPlayersJoined)
    {
        // Finishes early once everyone in the room has a team, e.g. 3 players in an 8-player room.
        if (allPlayersJoined)
        {
            FinishedTeams.Invoke();
            return;
        }

        switch (pendingTeam)
        {
            case Teams.Blue:
                pendingTeam = Teams.Red;
                BeginRedTeam.Invoke();
                break;
            case Teams.Red:
                FinishedTeams.Invoke();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void FetchMaxPlayers()
    {
        // Must run before joins, otherwise teamSize is 0 and every team counts as full. MaxPlayers
        // 8 gives 4, 7 gives 3, and 1 stays 1.
        teamSize = PhotonNetwork.CurrentRoom.MaxPlayers;
        if (teamSize > 1) teamSize /= 2;
    }

    private bool AllPlayersJoined()
    {
        // Compares against players currently in the room, not MaxPlayers.
        return blueTeam.Count + redTeam.Count >= PhotonNetwork.CurrentRoom.PlayerCount;
    }

    //Determines if the team is full of players.
    private bool TeamFull(Teams team)
    {
        switch (team)
        {
            case Teams.Blue:
                return blueTeam.Count >= teamSize;
            case Teams.Red:
                return redTeam.Count >= teamSize;
            default:
                AuraToolkit.Log.Error("Invalid Team");
                return false;
        }
    }

    //Team States
    public enum Teams
    {
        Blue,
        Red
    }
}
