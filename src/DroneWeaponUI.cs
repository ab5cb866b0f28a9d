/*
 * Shows ammo, reload and delay as scrolling textures on three mesh renderers. Each value arrives
 * as a current and maximum pair. Their ratio is mapped onto a vertical texture offset, so the
 * visible fill follows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DroneWeaponUI : MonoBehaviour
{
    public MeshRenderer rendererAmmo;
    public MeshRenderer rendererReload;
    public MeshRenderer rendererDelay;

    public Dictionary<string, Vector2> WeaponUIInfo;

    private enum WeaponUI
    {
        Ammo,
        Reload,
        Delay
    }

    private const float StartOffset = 1;
    private const float EndOffset = -4.15f;

    public void GetClipInfo(Dictionary<string, Vector2> values)
    {
        // The dictionary must contain the keys ammo, reload and delay, because a missing key
        // throws.
        Offset(values["ammo"], WeaponUI.Ammo);
        Offset(values["reload"], WeaponUI.Reload);
        Offset(values["delay"], WeaponUI.Delay);
    }

    public void SetAmmoUI(Vector2 context) => Offset(context, WeaponUI.Ammo);
    public void SetReloadUI(Vector2 context) => Offset(context, WeaponUI.Reload);
    public void SetDelayUI(Vector2 context) => Offset(context, WeaponUI.Delay);

    private void Offset(Vector2 context, WeaponUI type)
    {
        // The fraction is x over y. For example, (3, 12) gives 0.25 and an offset of 1 + 0.25 *
        // -5.15, about -0.29. Lerp clamps fractions above 1 to EndOffset.
        float remaining = context.x / context.y;
        Vector2 offset = new Vector2(0, Mathf.Lerp(StartOffset, EndOffset, remaining));
        switch (type)
        {
            case WeaponUI.Ammo:
                rendererAmmo.material.mainTextureOffset = offset;
                break;
            case WeaponUI.Reload:
                rendererReload.material.mainTextureOffset = offset;
                break;
            case WeaponUI.Delay:
                rendererDelay.material.mainTextureOffset = offset;
                // The delay bar is hidden once the fraction exceeds 1, for example with (5, 4).
                rendererDelay.enabled = remaining <= StartOffset;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}
