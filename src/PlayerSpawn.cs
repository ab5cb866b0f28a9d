/*
 * Spawns the local player's RollerBot over the team's spawn marker and adds camera targets to a
 * Cinemachine group. The "Team" custom property picks the marker: 0 is blue and any other value is
 * red. The height is fixed to SpawnHeight rather than the marker's y.
 */
using Cinemachine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.StructWrapping;
using Photon.Pun;
using Photon.Realtime;
using Sirenix.Utilities;
using UnityEngine;

public class PlayerSpawn : MonoBehaviourPunCallbacks
{
    public Transform blueSpawn;
    public Transform redSpawn;
    private const float SpawnHeight= 0.9359735f;
    private Transform _spawnLocation;

    public GameObject[] camTargets;
    public CinemachineTargetGroup targetGroup;

    public void SpawnIn()
    {
        var locPlayer = PhotonNetwork.LocalPlayer;
        Debug.Log("~rpc" + locPlayer.NickName + " is now spawning in.");
        // If the property is missing, teamInt keeps its default of 0 and the player spawns at
        // blue.
        locPlayer.CustomProperties.TryGetValue("Team", out byte teamInt);
        var spawnLocation = GetSpawnPosition(teamInt);

        var spawnedObject = PhotonNetwork.Instantiate("RollerBot", spawnLocation, Quaternion.identity);
        spawnedObject.GetPhotonView().TransferOwnership(locPlayer);
        //? This is why we have Spawnable. Otherwise, this script is just too big.
        spawnedObject.GetComponent<Spawnable>().SpawnIn();
        // * The above is for the visualization. The below is only called for our local player.

        CollectTargets();
    }

    private Vector3 GetSpawnPosition(byte teamInt)
    {
        var markerPosition = teamInt == 0 ? blueSpawn.position : redSpawn.position;
        return new Vector3(markerPosition.x, SpawnHeight, markerPosition.z);
    }

    private void CollectTargets()
    {
        // Camera targets join with weight 1 and radius 1, while crosshairs below get weight 0.15
        // and radius 0.25, so the group frames mostly on the bots.
        camTargets = GameObject.FindGameObjectsWithTag("Camera_Target");
        foreach (var target in camTargets)
            targetGroup.AddMember(target.transform, 1, 1);

        camTargets = GameObject.FindGameObjectsWithTag("Crosshair");
        foreach (var target in camTargets)
            targetGroup.AddMember(target.transform, 0.15f, 0.25f);
    }
}
