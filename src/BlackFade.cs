using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BlackFade
{
    public Image imageBlack;

    public IEnumerator fade(float seconds, bool FadeIn)
    {
        Debug.Log($"Fading in: {FadeIn}");
        var timeLeft = seconds;
        var lerpA = FadeIn ? 0f : 1f; 
        var lerpB = FadeIn ? 1f : 0f; 

        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            // The share of time left runs from 1 to 0, so alpha moves from lerpB to lerpA over the
            // whole fade.
            var lerp = Mathf.Lerp(lerpA, lerpB, timeLeft / seconds);
            imageBlack.color = new Color(0, 0, 0, lerp);

            yield return null;
        }

        yield return null;
    }
}
