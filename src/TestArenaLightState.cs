/*
 * Sets an HDRP light to the disconnected color at Start and switches it to the connected color
 * once Photon reports this client joined a room.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

public class TestArenaLightState : MonoBehaviourPunCallbacks
{
    public HDAdditionalLightData lightData;
    public Color disconnectedColor;
    public Color connectedColor;

    private void Start()
    {
        lightData = GetComponent<HDAdditionalLightData>();
        lightData.color = disconnectedColor;
    }

    public override void OnJoinedRoom()
    {
        lightData.color = connectedColor;
        base.OnJoinedRoom();
    }
}
