/*
 * Tests damage and destruction of arena objects, health sync over a Photon stream, and the
 * DroneFire turret. The bullet test spawns a real bullet in the arena and follows it through the
 * hit, the effect and the cleanup. The health test passes one ArenaObject's state to another
 * through a serialized stream. The turret test builds two turrets by hand and records when rounds
 * are spent.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class PartsTests : EngineTest
{
    [Fact]
    public void BulletHitDamagesFlashesAndDestroys()
    {
        var drone = Arena();
        Frames();
        var target = GameObject.Find("Target").GetComponent<GenericTarget>();
        // The bullet carries 4 impact damage, taking the target's health to 6 and logging the hit.
        var bullet = UnityEngine.Object.Instantiate(drone.GetComponent<DroneMovement>().bulletPrefab, new Vector3(0, 1, 18.6f), Quaternion.identity);
        bullet.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
        bullet.GetComponent<Bullet>().SetDamageUnit(new BulletProperties.DamageUnit { impactDamage = 4 });
        Frames();
        Assert.Equal(6, target.Health);
        Assert.Contains("Target took 4 of impact damage", Log);
        Assert.Equal(1, target.m_FlashTarget.GetFloat("_FlashAmount"));
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));
        // The bullet is destroyed one frame after the hit. The hit effect is gone and the flash
        // has faded within half a second.
        Frames();
        Assert.True(bullet == null);
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("HitEffect(Clone)"));
        Assert.True(target.flashAmount <= 0);
        var destroyed = false;
        target.OnDestroyed.AddListener(() => destroyed = true);
        // Marking alone leaves the target in place. The next DealDamage, even with zero damage,
        // destroys it on the following frame and raises OnDestroyed.
        target.MarkToDestroy();
        Assert.NotNull(GameObject.Find("Target"));
        target.DealDamage(new BulletProperties.DamageUnit());
        Frames();
        Assert.True(destroyed && target == null);
    }

    [Fact]
    public void HealthCapsAndTravelsOverAPhotonStream()
    {
        var owner = new GameObject("Owner").AddComponent<ArenaObject>();
        var copy = new GameObject("Copy").AddComponent<ArenaObject>();
        // SetMaxHealth gives 10 health out of 50. After 3 damage the owner writes its state, and
        // the copy reads the same bytes and ends at 7 of 50.
        owner.SetMaxHealth();
        Assert.Equal((10f, 50f), (owner.Health, owner.MaxHealth));
        owner.DealDamage(new BulletProperties.DamageUnit { impactDamage = 3 });
        var stream = new PhotonStream(true, null);
        owner.OnPhotonSerializeView(stream, default);
        copy.OnPhotonSerializeView(new PhotonStream(false, stream.ToArray()), default);
        Assert.Equal((7f, 50f), (copy.Health, copy.MaxHealth));
        copy.SetFullMaxHealth();
        Assert.Equal((50f, 50f), (copy.Health, copy.MaxHealth));
        // Seven more damage takes the owner from 7 to 0, and it is destroyed on the next frame.
        owner.DealDamage(new BulletProperties.DamageUnit { impactDamage = 7 });
        Frames();
        Assert.True(owner == null);
    }

    [Fact]
    public void TestTurretAimsAtTheTargetAndFiresThreeRoundsPerReload()
    {
        var shell = Engine.Prefab("Shell", go => go.AddComponent<Rigidbody>());
        DroneFire Turret(bool test, string name)
        {
            DroneFire fire = null;
            Engine.Build(() =>
            {
                fire = new GameObject(name).AddComponent<DroneFire>();
                fire.arm = new GameObject("Arm");
                fire.arm.transform.SetParent(fire.transform);
                fire.arm.AddComponent<AudioSource>();
                (fire.bulletSpawnPos, fire.bulletPrefab, fire.directAim, fire.TestTurret) = (fire.arm.transform, shell, true, test);
                var ui = fire.gameObject.AddComponent<DroneWeaponUI>();
                (ui.rendererAmmo, ui.rendererReload, ui.rendererDelay) = (new MeshRenderer(), new MeshRenderer(), new MeshRenderer());
            });
            return fire;
        }

        var target = new GameObject("Target") { tag = "Target" };
        target.transform.position = new Vector3(0, 0, 20);
        var turret = Turret(false, "Turret");
        var testTurret = Turret(true, "TestTurret");
        Frames();
        Assert.Equal(360 - 14.7f, turret.arm.transform.localEulerAngles.x, 1);
        Assert.Equal(0, testTurret.arm.transform.localEulerAngles.x);
        var ammoUI = turret.GetComponent<DroneWeaponUI>().rendererAmmo;
        var shots = new List<float>();
        // OnFire is sent every frame for 200 frames, and a shot is recorded whenever ammo drops.
        // The expected times are three shots 0.5 s apart, a two-second gap, then the next volley.
        for (var i = 0; i < 200; i++)
        {
            var before = turret.ammoLeft;
            turret.SendMessage("OnFire", new InputValue(1f));
            if (turret.ammoLeft < before) shots.Add(Time.time);
            Frames();
        }
        Assert.Equal(new[] { 0, 0.5f, 1, 3, 3.5f }, shots.Take(5).Select(t => MathF.Round(t - shots[0], 2)));
        Assert.True(turret.arm.GetComponent<AudioSource>().isPlaying);
        // The ammo bar maps rounds left to an offset running from 1 when empty to -4.15 when full.
        // For example, two rounds give 1 + (-5.15 × 2/3) ≈ -2.43.
        Assert.Equal(Mathf.Lerp(1, -4.15f, turret.ammoLeft / 3f), ammoUI.material.mainTextureOffset.y, 3);
        // The test turret still fires when asked, spending one round.
        testTurret.SendMessage("OnFire", new InputValue(1f));
        Assert.Equal(2, testTurret.ammoLeft);
        // SendMessage logs a no-receiver error when nothing handles OnFire, so the absence of that
        // error shows both turrets received the message.
        Assert.DoesNotContain(Log, l => l.Contains("no receiver"));
    }
}
