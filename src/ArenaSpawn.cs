using Photon.Pun;
using UnityEngine;

/// <summary>
/// InstantiateRoomObject looks the prefab up by name, so the object passed in only supplies a name
/// that must exist under Resources.
/// </summary>
public static class ArenaSpawn
{
	//? Player prefab. The prefab must be located within a folder named Resources and the string reference carried over.
	//? PhotonView will initialize locally and globally. Recommended to keep seperate spawners for player spawns.
	public static GameObject Prefab(GameObject resourcePrefab, Transform spawnTransform) =>
		PhotonNetwork.InstantiateRoomObject(resourcePrefab.name, spawnTransform.position, spawnTransform.rotation);
}
