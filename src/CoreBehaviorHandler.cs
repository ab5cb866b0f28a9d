/*
 * Keeps one instance reachable through Instance. Awake destroys the GameObject of any later copy
 * and marks the first copy to survive scene loads.
 */
using Photon.Pun;
using UnityEngine;

public class CoreBehaviorHandler : MonoBehaviourPunCallbacks
{
    private static CoreBehaviorHandler _instance;

    public static CoreBehaviorHandler Instance => _instance;

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        
        _instance = this;
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
