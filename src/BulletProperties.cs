using System;

/// <summary>
/// Bullet data read by ArenaObject, Bullet and CanFireBullets: the damage a hit deals and the launch
/// speed.
/// </summary>
[Serializable]
public class BulletProperties
{
    [Serializable]
    public class DamageUnit
    {
        public float impactDamage;
    }

    [Serializable]
    public class LaunchParameters
    {
        public float speed;
    }

    public DamageUnit damageUnit;
    public LaunchParameters launchParameters;
}
