/*
 * Tests the spawned RollerBot drone in the arena, plus two of its parts on their own. The first
 * three tests go through Arena: they check spawning and the dissolve-in effect, that only the
 * owner's input moves the wheel rigidbody, and firing against the clip. The last two build a
 * GunRotation and a GunClip directly and step them by hand. That way their angles and timing are
 * checked without the scene.
 */
using Cinemachine;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.VFX;
using Xunit;

public class DroneTests : EngineTest
{
    [Fact]
    public void SpawnMakesTheRollerBotAtTheTeamSpawnAndDissolvesIn()
    {
        var drone = Arena();
        // A team 0 drone spawns at the origin at this height. With the Team property set to 1, the
        // next spawn lands 40 units further along z.
        Assert.Equal(new Vector3(0, 0.9359735f, 0), drone.transform.position);
        Assert.Equal("RollerBot(Clone)", drone.name);
        Assert.True(drone.GetPhotonView().IsMine && drone.GetPhotonView().Owner == PhotonNetwork.LocalPlayer);
        var group = GameObject.Find("TargetGroup").GetComponent<CinemachineTargetGroup>();
        Assert.Equal(new[] { ("CameraTarget", 1f, 1f), ("Crosshair", 0.15f, 0.25f) },
            group.m_Targets.Select(t => (t.target.name, t.weight, t.radius)));

        var dissolve = drone.GetComponent<DroneMaterial>();
        var body = dissolve._droneMaterials[0];
        // Half a second in, the dissolve progress is near 0.5. The shader's _Transition value
        // trails it by 0.02, which is one 0.02 s frame at roughly one unit per second.
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("BlueSpawn"));
        Assert.InRange(dissolve.DissolveProgress, 0.45f, 0.55f);
        Assert.Equal(dissolve.DissolveProgress - 0.02f, body.material.GetFloat("_Transition"), 3);
        Assert.True(body.GetComponent<VisualEffect>().isPlaying && dissolve.spawnLight.enabled);
        // After 1.1 s in total the dissolve has finished, and both the visual effect and the spawn
        // light are off.
        Engine.Run(0.6f);
        Assert.True(dissolve.DissolveProgress >= 1);
        Assert.False(body.GetComponent<VisualEffect>().isPlaying || dissolve.spawnLight.enabled);

        PhotonNetwork.LocalPlayer.CustomProperties["Team"] = (byte)1;
        GameObject.Find("PlayerSpawn").GetComponent<PlayerSpawn>().SpawnIn();
        Assert.Equal(new Vector3(0, 0.9359735f, 40), GameObject.FindGameObjectsWithTag("Camera_Target")[1].transform.position);

        var marker = new GameObject("Marker").transform;
        marker.position = new Vector3(5, 0, 5);
        var spawner = new GameObject("Spawner").AddComponent<NetworkSpawner>();
        spawner.spawnLocation = marker;
        // A networked spawn shows its owner's nickname on the nameplate with a // prefix.
        // ArenaSpawn.Prefab instead places a room object at the marker with no owning player.
        spawner.TestSpawn();
        Assert.Equal("// Alice", GameObject.FindGameObjectsWithTag("Camera_Target")[2].transform.parent.GetComponent<DroneNetPlayer>().ownerNameplate.text);
        var roomObject = ArenaSpawn.Prefab(Resources.Load<GameObject>("RollerBot"), marker);
        Assert.Equal(new Vector3(5, 0, 5), roomObject.transform.position);
        Assert.Null(roomObject.GetPhotonView().Owner);
    }

    [Fact]
    public void InputDrivesTheWheelAndTheParts()
    {
        var drone = Arena();
        Frames();
        var move = drone.GetComponent<DroneMovement>();
        var wheel = move.wheelRigidBody;
        // While another player owns the view, input is ignored: the jump leaves vertical velocity
        // unchanged, and a frame later the wheel has no spin.
        var bob = PhotonNetwork.CurrentRoom.AddPlayer("Bob");
        drone.GetPhotonView().TransferOwnership(bob);
        drone.SendMessage("OnMove", new InputValue(new Vector2(0, 1)));
        var fall = wheel.velocity.y;
        drone.SendMessage("OnJump", new InputValue(1f));
        Assert.Equal(fall, wheel.velocity.y);
        Frames();
        Assert.Equal(Vector3.zero, wheel.angularVelocity);
        drone.GetPhotonView().TransferOwnership(PhotonNetwork.LocalPlayer);
        drone.SendMessage("OnMove", new InputValue(new Vector2(0, 1)));
        Frames();
        // After one frame, forward input spins the wheel about the camera target's right axis at
        // 0.1. The sideways input that follows keeps that spin and adds -forward*0.1, so the two
        // inputs accumulate rather than replace each other.
        Near(move.camTarget.right * 0.1f, wheel.angularVelocity);
        drone.SendMessage("OnMove", new InputValue(new Vector2(1, 0)));
        Frames();
        Near(move.camTarget.right * 0.1f - move.camTarget.forward * 0.1f, wheel.angularVelocity);
        // Braking clears all spin. Jumping then adds 5 to the vertical velocity at once, without
        // waiting for a frame.
        drone.SendMessage("OnBrake", new InputValue(1f));
        Frames();
        Assert.Equal(Vector3.zero, wheel.angularVelocity);
        fall = wheel.velocity.y;
        drone.SendMessage("OnJump", new InputValue(1f));
        Assert.Equal(fall + 5, wheel.velocity.y, 3);
        Frames(5);
        Assert.True(wheel.transform.position.y > 0);
        // The root body, camera target and player UI all follow the wheel's position.
        foreach (var part in new[] { move.rootBody, move.camTarget, move.playerUI })
            Near(wheel.transform.position, part.position);

        // With the pointer set, one frame puts the crosshair exactly one unit from Target. The
        // nameplate's forward then points from the label toward the main camera.
        Pointer.current.position.value = new Vector2(960, 540);
        Frames();
        var target = GameObject.Find("Target").transform.position;
        Assert.Equal(1, (GameObject.FindWithTag("Crosshair").transform.position - target).magnitude, 3);
        var label = drone.GetComponentsInChildren<TextMeshPro>()[0].transform;
        Near((Camera.main.transform.position - label.position).normalized, label.forward);
    }

    [Fact]
    public void FiringSpendsARoundAndEveryClientSpawnsTheBullet()
    {
        var drone = Arena();
        var move = drone.GetComponent<DroneMovement>();
        var fired = 0;
        move.onBulletFire.AddListener(() => fired++);
        Pointer.current.position.value = new Vector2(960, 540);
        // After 1.6 s the clip holds three rounds, and a full clip shows the ammo bar at texture
        // offset -4.15.
        Engine.Run(1.6f);
        Assert.Equal(3, move.clip.CurrentAmmo);
        var ammoBar = drone.GetComponent<DroneWeaponUI>().rendererAmmo.material;
        Assert.Equal(-4.15f, ammoBar.mainTextureOffset.y, 3);

        var muzzle = move.spawningTransform;
        var toCrosshair = move.gunRotation.crosshair.position - muzzle.position;
        // Only horizontal components are compared, so the muzzle must face the crosshair in yaw
        // while its pitch is free. Pitch is read as 360 minus the local x angle, because an upward
        // tilt shows up as a negative Euler x wrapped near 360.
        Assert.True(Vector3.Dot((muzzle.forward with { y = 0 }).normalized, (toCrosshair with { y = 0 }).normalized) > 0.999f);
        Assert.InRange(360 - move.gunRotation.pivotTransform.localEulerAngles.x, 1, 45);

        // One shot spends one round and raises the fire event once. It launches a bullet from the
        // muzzle at 20 units per second along the muzzle's forward, carrying 4 impact damage. The
        // barrel flare starts at 5 and fades on the next frame.
        drone.SendMessage("OnFire", new InputValue(1f));
        Assert.Equal((2, 1), (move.clip.CurrentAmmo, fired));
        var bullet = GameObject.Find("Bullet(Clone)");
        Near(muzzle.position, bullet.transform.position);
        Near(muzzle.forward * 20, bullet.GetComponent<Rigidbody>().velocity);
        Assert.Equal(4, bullet.GetComponent<Bullet>().damageUnit.impactDamage);
        Assert.Equal(5, move.shootFlare.barrelFlare.intensity);
        Frames();
        Assert.True(move.shootFlare.barrelFlare.intensity < 5);
        // Firing again at once is refused while the delay lock holds, so ammo and the fire count
        // stay the same.
        drone.SendMessage("OnFire", new InputValue(1f));
        Assert.Equal((2, 1), (move.clip.CurrentAmmo, fired));
        Engine.Run(1.6f);
        Assert.Equal(3, move.clip.CurrentAmmo);

        // AimHigh switches to the steep arc, raising the pitch above 45 degrees.
        move.gunRotation.AimHigh();
        Frames();
        Assert.InRange(360 - move.gunRotation.pivotTransform.localEulerAngles.x, 45, 89);
    }

    [Fact]
    public void GunRotationSolvesBothArcsAndLeavesAnUnreachablePitch()
    {
        var gun = new GunRotation { _turnSpeed = 10 };
        gun._parentTransform = new GameObject("Turret").transform;
        gun.pivotTransform = gun._bulletSpawnOrigin = new GameObject("Pivot").transform;
        gun.pivotTransform.SetParent(gun._parentTransform);
        gun.crosshair = new GameObject("Crosshair").transform;
        gun.crosshair.position = new Vector3(0, 0, 20);
        Assert.True(gun.ValidateAssignments());
        // The crosshair is 20 units away and the speed is 20. The drag-free range relation sin 2θ
        // = gR/v² with g ≈ 9.81 gives sin 2θ ≈ 0.49. That means θ ≈ 14.7° on the low arc and 75.3°
        // on the high arc, the two pitches asserted.
        gun.PerformRotation(20);
        Assert.Equal(360 - 14.7f, gun.pivotTransform.localEulerAngles.x, 1);
        gun.AimHigh();
        gun.PerformRotation(20);
        Assert.Equal(360 - 75.3f, gun.pivotTransform.localEulerAngles.x, 1);
        // At 100 units, gR/v² ≈ 2.45, which exceeds 1, so no angle reaches the crosshair. A
        // failure is logged and the pitch stays within the high-arc range.
        gun.crosshair.position = new Vector3(0, 0, 100);
        gun.PerformRotation(20);
        Assert.InRange(360 - gun.pivotTransform.localEulerAngles.x, 45, 75.4f);
        Assert.StartsWith("Failed calculating angle", Log[^1]);
        // Removing the spawn origin makes the assignment check fail.
        gun._bulletSpawnOrigin = null;
        Assert.False(gun.ValidateAssignments());
    }

    [Fact]
    public void ClipReloadsWholeAfterTheReloadTimeAndLocksForTheDelay()
    {
        var clip = new GunClip { maxReloadTime = 1.5f, maxDelayTime = 0.25f };
        // Runs one InternalUpdate per 0.02 s step. The 1e-4 slack stops accumulated float error
        // from adding an extra step, so 1.4 s is exactly 70 updates.
        void Steps(float seconds)
        {
            for (var t = 0f; t < seconds - 1e-4f; t += 0.02f) clip.InternalUpdate();
        }

        // An empty clip is still empty after 70 updates and has all three rounds by 80. So once
        // the 1.5 s reload passes, the whole clip refills at once.
        Steps(1.4f);
        Assert.Equal(0, clip.CurrentAmmo);
        Steps(0.2f);
        Assert.Equal(3, clip.CurrentAmmo);
        clip.CurrentAmmo--;
        // After a round is spent and the delay started, one update locks the weapon. At 0.28 s in
        // total, past the 0.25 s delay, it unlocks.
        clip.StartDelay();
        Steps(0.02f);
        Assert.True(clip.WeaponLocked());
        Steps(0.26f);
        Assert.False(clip.WeaponLocked());
        // The spent round returns only after about 1.5 s: at 1.38 s after the shot the clip still
        // holds 2, and at 1.58 s it holds 3.
        Steps(1.1f);
        Assert.Equal(2, clip.CurrentAmmo);
        Steps(0.2f);
        Assert.Equal(3, clip.CurrentAmmo);
    }
}
