/*
 * Controls a turret that tracks the object tagged "Target". Each frame the arm's parent and the
 * arm turn toward the target, and the arm's pitch is set to the launch angle for the bullet speed.
 * Fire input spawns a bullet along the arm and plays the arm's audio. Invoke timers handle the
 * shot delay and the clip reload, and Update reports their progress through SendMessage. With
 * TestTurret set, Update does nothing and no ammo message is sent.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class DroneFire : MonoBehaviour
{
    public bool TestTurret;

    [Tooltip("How fast should the drone rotate to look at the target reticle.")]
    public float turnSpeed = 10f;

    [Tooltip("Which bullet prefab should be fired.")]
    public GameObject bulletPrefab;

    [Tooltip("The position to spawn bullet prefabs.")]
    public Transform bulletSpawnPos;

    private Transform _target;
    private GameObject _parent;
    public GameObject arm;

    [Tooltip("METERS: How quickly the bullet fires.")]
    public float speed = 20f;

    [Tooltip("SECONDS: How long till the next shot can be fired.")]
    public float delayTime = 0.5f;

    [Tooltip("COUNT: How many shots in a clip.")]
    public int ammoMax = 3;

    [Tooltip("COUNT: How many shots left to fire.")]
    public int ammoLeft = 3;

    [Tooltip("SECONDS: How long it takes to reload a full clip.")]
    public float reloadTime = 3f;

    private AudioSource _fireAudioSource;
    /// <summary>
    /// Each shot clears this, and CanShoot sets it again only while ammo remains, so an empty clip
    /// stays blocked until ReloadClip.
    /// </summary>
    private bool _canShoot = true;

    [Tooltip("Use lower trajectory when firing at the target.")]
    public bool directAim;

    private void Start()
    {
        // The arm's parent turns only on the horizontal plane, in Update.
        _parent = arm.transform.parent.gameObject;
        var targetSearch = GameObject.FindWithTag("Target");
        _target = targetSearch.transform;
        _fireAudioSource = arm.GetComponent<AudioSource>();
    }

    public void OnFire(InputValue context)
    {
        if (context.isPressed && _canShoot)
            ShootRound();
    }

    private void ShootRound()
    {
        if (!_canShoot)
            return;
        
        _canShoot = false;
        ammoLeft--;
        var bullet = Instantiate(bulletPrefab, bulletSpawnPos.position, bulletSpawnPos.rotation);
        bullet.GetComponent<Rigidbody>().velocity = speed * arm.transform.forward;
        _fireAudioSource.Play();
        AmmoVisual();
        // Only one reload is pending at a time. It is scheduled by the first shot from a full clip
        // and refills every round reloadTime seconds later, however many rounds were fired
        // meanwhile.
        if (ammoLeft < ammoMax && !IsInvoking(nameof(ReloadClip)))
        {
            _visualizeReload = 0;
            Invoke(nameof(ReloadClip), reloadTime);
        }

        _visualizeDelay = 0;
        Invoke(nameof(CanShoot), delayTime);
    }

    private void CanShoot()
    {
        if (ammoLeft > 0)
            _canShoot = true;
    }

    private void ReloadClip()
    {
        ammoLeft = ammoMax;
        CanShoot();
        AmmoVisual();
    }

    private void AmmoVisual()
    {
        if (TestTurret)
            return;
        
        SendMessage("SetAmmoUI", new Vector2(ammoLeft, ammoMax));
    }

    /// <summary>
    /// These timers count elapsed time for the UI and are reset when their Invoke is scheduled.
    /// </summary>
    private float _visualizeReload;
    private float _visualizeDelay;

    private void Update()
    {
        if (TestTurret)
            return;
        
        var position = _target.transform.position;
        
        var directionToTarget = (position - _parent.transform.position).normalized;
        // The y of the direction is zeroed, so this turn is a pure yaw.
        var rotationToTarget =
            Quaternion.LookRotation(new Vector3(directionToTarget.x, 0, directionToTarget.z));
        _parent.transform.rotation =
            Quaternion.Slerp(_parent.transform.rotation, rotationToTarget, Time.deltaTime * turnSpeed);

        var turretDir = (position - arm.transform.position).normalized;
        var turretRot =
            Quaternion.LookRotation(new Vector3(turretDir.x, 0, turretDir.z));
        arm.transform.rotation =
            Quaternion.Slerp(arm.transform.rotation, turretRot, Time.deltaTime * turnSpeed);

        RotateTurret();

        // Progress goes out as (elapsed, total), and only while the matching Invoke is pending.
        if (_visualizeReload <= reloadTime && IsInvoking(nameof(ReloadClip)))
        {
            _visualizeReload += Time.deltaTime;
            SendMessage("SetReloadUI", new Vector2(_visualizeReload, reloadTime));
        }

        if (_visualizeDelay <= delayTime && IsInvoking(nameof(CanShoot)))
        {
            _visualizeDelay += Time.deltaTime;
            SendMessage("SetDelayUI", new Vector2(_visualizeDelay, delayTime));
        }
    }

    private float? RotateTurret()
    {
        var angle = CalculateAngle(directAim);
        if (!angle.HasValue)
            return null;

        var armTransform = arm.transform;
        // The x angle is 360 minus the elevation so the arm tilts up, for example 330 for 30
        // degrees.
        armTransform.localEulerAngles =
            new Vector3(360f - (float)angle, armTransform.localEulerAngles.y, 0);
        return angle;
    }

    private float? CalculateAngle(bool low)
    {
        var targetVec = _target.transform.position - bulletSpawnPos.transform.position;
        var y = targetVec.y;
        targetVec.y = 0;
        var x = targetVec.magnitude;
        var v2 = speed * speed;
        var v4 = v2 * v2;
        // Solves the projectile equation tan θ = (v² ± √(v⁴ − g(gx² + 2yv²))) / (gx) with g =
        // 9.81, x the horizontal distance and y the height difference. A negative discriminant
        // means the target is out of reach at this speed.
        var d = v4 - 9.81f * (9.81f * x * x + 2 * y * v2);
        if (d >= 0)
        {
            var root = Mathf.Sqrt(d);
            var highAng = v2 + root;
            var lowAng = v2 - root;
            // Example: speed 20, x 20, y 0 gives about 14.7 degrees for the low shot and 75.3 for
            // the high one.
            if (low)
                return Mathf.Atan2(lowAng, 9.81f * x) * Mathf.Rad2Deg;
            return Mathf.Atan2(highAng, 9.81f * x) * Mathf.Rad2Deg;
        }

        return null;
    }
}
