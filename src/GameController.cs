/*
 * Holds a single GameController in a static field that survives scene loads, together with the
 * blue and red team player lists. Each scene load re-enables the attached SpotLoading so that team
 * selection starts again.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviourPunCallbacks
{
    public static GameController gameController;
    public SpotLoading spotLoading;
    
    public List<Player> BlueTeam;
    public List<Player> RedTeam;

    public override void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
        spotLoading = GetComponent<SpotLoading>();
    }

    public override void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void Awake()
    {
        if (gameController != null) {
            // Only the duplicate component is removed, not its GameObject.
            Destroy(this);
            return;
        } 
        else {
            gameController = this;
        }
        DontDestroyOnLoad(this);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode) { 
        spotLoading.enabled = true;
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
