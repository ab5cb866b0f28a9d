/*
 * When DisplayName is called, writes the nickname of the photon view's current controller onto a
 * nameplate, prefixed with two slashes.
 */
using System;
using Photon.Pun;
using TMPro;
using UnityEngine;
using Random = System.Random;

public class DroneNetPlayer : MonoBehaviourPunCallbacks
{
    public string ownerNickname;
    public TextMeshPro ownerNameplate;

    public void DisplayName()
    {
        ownerNickname = photonView.Controller.NickName;
        ownerNameplate.text = "// " + ownerNickname;
    }
}
