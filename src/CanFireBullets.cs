/*
 * Adds shooting to an ArenaObject. Each physics step aims the gun at its crosshair, updates the
 * flare and the clip, and sends clip state to the UI event. Only the owning client's FireOnce
 * spends ammo and starts the shot delay. It then sends an RPC, and every client, the sender
 * included, spawns the bullet locally.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon.StructWrapping;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;


public class CanFireBullets : ArenaObject
{
    [Tooltip("Prefab used as the bullet.")]
    public GameObject bulletPrefab;

    public Transform spawningTransform;
    public float flareIntensity;
    public GunClip clip;
    public GunRotation gunRotation;
    public BulletProperties bulletProperties;

    [SerializeField] public ShootFlare shootFlare;

    public UnityEvent onBulletFire;
    public UnityEvent<Dictionary<string, Vector2>> sendUI;

    public virtual void FixedUpdate()
    {
        gunRotation.PerformRotation(bulletProperties.launchParameters.speed);
        shootFlare.InternalUpdate();
        clip.InternalUpdate();
        sendUI.Invoke(clip.ClipUI_Info());
    }

    //? Allows this script to be called from context (Button Press, Sensor Collision, etc.)
    public void OnFire()
    {
        FireOnce();
    }

    [Tooltip("Title kind of gives it away, don'it?")]
    public void FireOnce()
    {
        if (!photonView.IsMine)
            return;

        // A shot needs at least one round and an expired delay. WeaponLocked stays true until the
        // delay timer passes maxDelayTime.
        if (clip.CurrentAmmo < 1 || clip.WeaponLocked())
            return;

        clip.CurrentAmmo--;
        clip.StartDelay();
        photonView.RPC(nameof(Network_SingleShot), RpcTarget.All);
    }

    [PunRPC]
    public void Network_SingleShot()
    {
        SpawnBullet(bulletProperties.launchParameters, bulletProperties.damageUnit);
        shootFlare.ShowFlare(flareIntensity);
        onBulletFire.Invoke();
    }

    private void SpawnBullet(BulletProperties.LaunchParameters launch,
        BulletProperties.DamageUnit damage)
    {
        var spawnedBullet = Instantiate(bulletPrefab, spawningTransform.position, spawningTransform.rotation);
        // Velocity is speed times the muzzle's forward direction, so a speed of 20 moves the
        // bullet 20 units per second along it.
        spawnedBullet.GetComponent<Rigidbody>().velocity = launch.speed * spawningTransform.forward;
        spawnedBullet.GetComponent<Bullet>().damageUnit = damage;
    }
}
