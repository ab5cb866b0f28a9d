/*
 * Fades in a UI panel: Start enables the blur image, starts BlackFade's fade over TimeFromBlack,
 * sets the blur to initialBlur and deactivates the panel in Photon offline mode. deBlur raises
 * blur smoothness and changes the canvas alpha each frame, then hides the blur image.
 */
using System.Collections;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class UI_Director : MonoBehaviour
{
    public BlackFade blackFade;
    public IEnumerator startFade;
    public IEnumerator fadeBlur;
    public Image blurRenderer;
    public float TimeFromBlack;
    public float TimeFromBlur;
    public float initialBlur = 0.35f;
    private CanvasGroup rootUICanvas;

    // Start is called before the first frame update
    private void Start()
    {
        blurRenderer.enabled = true;
        startFade = blackFade.fade(TimeFromBlack, true);
        StartCoroutine(startFade);

        blurRenderer.material.SetFloat("_Smoothness", initialBlur);
        rootUICanvas = GetComponent<CanvasGroup>();

        if (PhotonNetwork.OfflineMode) OfflineMode();
    }

    private void OnApplicationQuit()
    {
        blackFade.imageBlack.color = new Color(0, 0, 0, 1);
        blurRenderer.material.SetFloat("_Smoothness", initialBlur);
        StopAllCoroutines();
    }

    public void OfflineMode()
    {
        gameObject.SetActive(false);
    }

    public void DismissPanel()
    {
        gameObject.SetActive(false);
    }

    private IEnumerator deBlur()
    {
        var time = 0f;
        while (time < TimeFromBlack)
        {
            time += Time.deltaTime;
            // Mathf.Lerp clamps time to one, so with TimeFromBlack at 3 smoothness reaches 1 after
            // one second and holds for the other two.
            blurRenderer.material.SetFloat("_Smoothness", Mathf.Lerp(initialBlur, 1, time));
            rootUICanvas.alpha = Mathf.Lerp(TimeFromBlack, 0, time);
            yield return null;
        }

        blurRenderer.enabled = false;
        yield return true;
    }
}
