/*
 * Instantiates the RollerBot prefab as a room object at spawnLocation and tells its DroneNetPlayer
 * to show the controller's name.
 */
using Photon.Pun;
using UnityEngine;

public class NetworkSpawner : MonoBehaviourPun
{
    public Transform redSpawn;
    public Transform blueSpawn;

    public Transform spawnLocation;

    public void TestSpawn()
    {
        Debug.Log("Spawning new object.");
        var spawnPlayer = PhotonNetwork.InstantiateRoomObject("RollerBot", spawnLocation.position,
            Quaternion.identity);
        var playerNetData = spawnPlayer.GetComponent<DroneNetPlayer>();
        playerNetData.DisplayName();
    }
}
