/*
 * Drives a barrel lens flare: ShowFlare sets its intensity for a shot, and InternalUpdate lowers
 * it by FlashSpeed per second while it is above zero.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

[Serializable]
public class ShootFlare
{
    internal const float FlashSpeed = 50;

    public LensFlareComponentSRP barrelFlare;

    public void ShowFlare(float intensity)
    {
        if (barrelFlare != null)
            barrelFlare.intensity = intensity;
        else Debug.Log(string.Format("Barrel Flare is missing on {0}!", this));
    }

    public void InternalUpdate()
    {
        if (barrelFlare != null) FadeOut();
    }

    public void FadeOut()
    {
        // At 60 fps each step subtracts about 0.83, so the last step can leave it below zero.
        if (barrelFlare != null && barrelFlare.intensity > 0)
            barrelFlare.intensity -= Time.deltaTime * FlashSpeed;
    }
}
