/*
 * Aims a gun at a crosshair each physics step. The pivot's parent and the pivot turn toward it on
 * the horizontal plane. The pivot's pitch is then set to the launch angle that lets a projectile
 * of the given speed reach the crosshair under 9.81 gravity. AimLow and AimHigh pick the flatter
 * or the steeper of the two solutions. The speed passed to PerformRotation is stored for the angle
 * calculation it runs.
 */
using System;
using UnityEngine;

[Serializable]
public class GunRotation
{
    public Transform crosshair;
    /// <summary>
    /// Used as the slerp fraction with fixedDeltaTime: at 10 with a 0.02 step, each step closes 20%
    /// of the remaining angle.
    /// </summary>
    public float _turnSpeed;
    private float _speed;
    internal bool _aimLow = true;

    /// <summary>
    /// PerformRotation turns pivotTransform.parent, not this field, and only ValidateAssignments
    /// reads it.
    /// </summary>
    public Transform _parentTransform;
    public Transform pivotTransform;
    public Transform _bulletSpawnOrigin;

    internal bool _aimLowInverse => !_aimLow;

    public void AimHigh()
    {
        _aimLow = false;
    }

    public void AimLow()
    {
        _aimLow = true;
    }

    internal void PerformRotation(float approxProjectileSpeed)
    {
        _speed = approxProjectileSpeed;
        var crosshairPos = crosshair.position;
        
        var parent = pivotTransform.parent;
        var directionToCrosshair = (crosshairPos - parent.position).normalized;
        var rotationToCrosshair =
            Quaternion.LookRotation(new Vector3(directionToCrosshair.x, 0, directionToCrosshair.z));
        parent.rotation =
            Quaternion.Slerp(parent.rotation, rotationToCrosshair, Time.fixedDeltaTime * _turnSpeed);

        var pivot = (crosshairPos - pivotTransform.position).normalized;
        var rotationToPivot =
            Quaternion.LookRotation(new Vector3(pivot.x, 0, pivot.z));
        pivotTransform.rotation =
            Quaternion.Slerp(pivotTransform.rotation, rotationToPivot, Time.fixedDeltaTime * _turnSpeed);

        // The slerps above aim on the horizontal plane only, because the y of each direction is
        // zeroed. Pitch is set after them, so they don't flatten it.
        RotateTurret();
    }
    
    private float? RotateTurret()
    {
        var angle = CalculateAngle(_aimLow);
        if (!angle.HasValue)
            return null;

        // 360 minus the angle tilts the pivot up, for example an x angle of 345.3 for 14.7
        // degrees.
        pivotTransform.localEulerAngles =
            new Vector3(360f - (float)angle, pivotTransform.localEulerAngles.y, 0);
        return angle;
    }

    private float? CalculateAngle(bool low)
    {
        var targetVec = crosshair.position - _bulletSpawnOrigin.position;
        var y = targetVec.y;
        targetVec.y = 0;
        var x = targetVec.magnitude;
        var v2 = _speed * _speed;
        var v4 = v2 * v2;
        // The same discriminant as the projectile equation. If it is negative, an error is logged,
        // null comes back, and the pitch stays as it was.
        var d = v4 - 9.81f * (9.81f * x * x + 2 * y * v2);
        if (d >= 0)
        {
            var root = Mathf.Sqrt(d);
            var highAng = v2 + root;
            var lowAng = v2 - root;
            return low
                ? Mathf.Atan2(lowAng, 9.81f * x) * Mathf.Rad2Deg
                : Mathf.Atan2(highAng, 9.81f * x) * Mathf.Rad2Deg;
        }

        Debug.LogError($"Failed calculating angle on {this}");
        return null;
    }

    /// <summary>
    /// Covers the parent, pivot and spawn-origin fields, and logs an error when any of them is
    /// missing.
    /// </summary>
    internal bool ValidateAssignments()
    {
        var validity =
            _parentTransform != null &&
            pivotTransform != null &&
            _bulletSpawnOrigin != null;

        if (!validity)
            Debug.LogError($"Missing assignments on {this}!");
        
        return validity;
    }
}
