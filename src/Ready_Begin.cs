/*
 * Sends a player's ready toggle to all clients as a buffered RPC, so clients who join later also
 * receive it. Each receiver raises playerReady with the sender's list index and the ready state.
 */
using System;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ReadyEvent : UnityEvent<int, bool>
{

}

public class ReadyUp : MonoBehaviourPun
{
    public int entryTest;
    public bool readyTest;
    public ReadyEvent playerReady;

    [PunRPC]
    void PlayerReady(bool isReady, PhotonMessageInfo info)
    {
        Debug.Log($"{info.Sender.NickName}; {info.Sender.ActorNumber} Ready: {isReady}");
        // Subtracting one turns actor 2 into index 1.
        playerReady.Invoke(info.Sender.ActorNumber-1, isReady);
    }

    public void ToggleReady(bool isReady)
    {
        photonView.RPC(nameof(PlayerReady), RpcTarget.AllBuffered, isReady);
    }

    [PunRPC]
    private void CountDown(int i)
    {
        Debug.Log($"Starting game in {i}");
        if (i == 0)
        {
            Debug.Log("Start now!");
        }
    }
}
