/*
 * Deactivates each listed spawn marker when the scene starts.
 */
using UnityEngine;

public class HideSpawn : MonoBehaviour
{
    public GameObject[] playerSpawns;

    private void Start()
    {
        foreach (var spawner in playerSpawns)
            spawner.SetActive(false);
    }
}
