/*
 * On Start, loads the scene at build index 1 asynchronously and copies the load progress into the
 * slider each frame until the load finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InitialLoad : MonoBehaviour
{
    public Slider loadingBar;
    public bool Test;
    
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadLobby());
    } 

    IEnumerator LoadLobby()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1);

        while (!asyncLoad.isDone)
        {
            loadingBar.value = asyncLoad.progress;
            yield return null;
        }
    }
    void Update()
    {
        
    }
}
