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
        var lerpA = FadeIn ? 0 : seconds; 
        var lerpB = FadeIn ? seconds : 0; 

        while (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            // Lerp clamps timeLeft to 0..1, so alpha only moves during the last second and ends at
            // lerpA. Until then it stays at lerpB.
            var lerp = Mathf.Lerp(lerpA, lerpB, timeLeft);
            imageBlack.color = new Color(0, 0, 0, lerp);

            yield return null;
        }

        yield return null;
    }
}
