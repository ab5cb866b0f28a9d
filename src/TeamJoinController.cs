using Photon.Pun;
using UnityEngine;

public class TeamJoinController : MonoBehaviourPun
{
    public TeamManager teamManager;
    internal bool _alreadyJoined;

    public void Join()
    {
        if (_alreadyJoined) return;

        // Prevents spamming
        _alreadyJoined = true;
        JoinTeam_SendRPC();
    }

    //Client RPCs to everyone so the master client can update the team manager
    private void JoinTeam_SendRPC()
    {
        // Buffered so late joiners replay it; sent via the server so the sender receives it like
        // everyone else.
        photonView.RPC("JoinTeam_ReceiveRPC", RpcTarget.AllBufferedViaServer);
    }

    [PunRPC]
    public void JoinTeam_ReceiveRPC(PhotonMessageInfo info)
    {
        Debug.Log("~rpcReceived JoinRPC from " + info.Sender.NickName);
        // Runs on all clients; PlayerJoiningTeam returns early except on the master.
        teamManager.PlayerJoiningTeam(info.Sender);
    }
}
