/*
 * Tracks ammo, reload and shot-delay timers for a gun, advanced once per physics step by
 * InternalUpdate with fixedDeltaTime. Any missing round starts a reload that refills the whole
 * clip after maxReloadTime. StartDelay locks firing until maxDelayTime passes. ClipUI_Info packs
 * each value as (current, max).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GunClip
{
    internal int MaxAmmo = 3;
    /// <summary>
    /// Starts at 0, so the first update begins a reload.
    /// </summary>
    internal int CurrentAmmo;

    private float _currentReloadTime;
    private float _currentDelayTime;
    private bool _weaponLoading;
    private bool _weaponLocked;

    public float maxReloadTime;
    public float maxDelayTime;

    public Dictionary<string, Vector2> ClipUI_Info()
    {
        return new Dictionary<string, Vector2>()
        {
            { "ammo", new Vector2(CurrentAmmo, MaxAmmo) },
            { "reload", new Vector2(_currentReloadTime, maxReloadTime) },
            { "delay", new Vector2(_currentDelayTime, maxDelayTime) }
        };
    }

    internal bool WeaponLocked() => _weaponLocked;

    internal void InternalUpdate()
    {
        CountUp();

        // _weaponLoading keeps a running reload from being restarted every step.
        if (CurrentAmmo < MaxAmmo && !_weaponLoading)
            StartReload();

        if (_currentReloadTime >= maxReloadTime)
            FinishReload();

        // Both flags are recomputed from the timers after the reload checks have run.
        _weaponLoading = _currentReloadTime <= maxReloadTime;
        _weaponLocked = _currentDelayTime <= maxDelayTime;
    }

    internal void StartDelay()
    {
        _currentDelayTime = 0;
    }

    private void CountUp()
    {
        if (_currentReloadTime < maxReloadTime)
            _currentReloadTime += Time.fixedDeltaTime;
        if (_currentDelayTime < maxDelayTime)
            _currentDelayTime += Time.fixedDeltaTime;
    }

    private void StartReload()
    {
        _currentReloadTime = 0;
    }

    private void FinishReload()
    {
        CurrentAmmo = MaxAmmo;
        _weaponLoading = false;
    }
}
