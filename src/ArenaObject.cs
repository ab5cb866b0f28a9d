/*
 * Gives a networked arena object health that bullets wear down. DealDamage subtracts the impact
 * damage, raises OnDamaged, then raises OnDestroyed and destroys the GameObject once health is
 * zero or below. Health and max health travel through Photon serialization as one Vector2.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

public class ArenaObject : MonoBehaviourPunCallbacks, IPunObservable
{
    [Tooltip("Once HP hits zero, this object will be marked to destroy.")]
    internal float Health { get; private set; } = 10;

    internal float MaxHealth { get; private set; } = 10;

    [Min(1)]
    internal float OverrideMaxHp = 50;

    public UnityEvent OnDamaged;
    public UnityEvent OnDestroyed;

    public virtual void Update()
    {
    }

    /// <summary>
    /// Damages the object that is inheriting this class.
    /// </summary>
    public void DealDamage(BulletProperties.DamageUnit damageUnit)
    {
        // Example: health 10 and impact 4 leaves 6, and a further 6 reaches 0 and destroys the
        // object.
        Health -= damageUnit.impactDamage;
        OnDamaged.Invoke();
        DestroyWhenHealthDepleted();
    }

    internal void SetMaxHealth() => MaxHealth = OverrideMaxHp;
    internal void SetFullMaxHealth()
    {
        MaxHealth = OverrideMaxHp;
        Health = OverrideMaxHp;
    }

    [Tooltip("Don't worry, it can't feel." +
             "\nAnd if it could, you'd really be doing it a favor. Can you imagine the anxiety of not knowing?")]
    internal void MarkToDestroy()
    {
        // Only zeroes health. Destruction waits for the next DealDamage, the only caller of
        // DestroyWhenHealthDepleted.
        Health = 0;
    }

    private void DestroyWhenHealthDepleted()
    {
        if (Health > 0)
            return;

        OnDestroyed.Invoke();
        Destroy(gameObject);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            var syncedHealth = new Vector2(Health, MaxHealth);
            stream.SendNext(syncedHealth);
            return;
        }

        // The read must match the single Vector2 written above, where x is health and y is max
        // health.
        var curHealth = (Vector2)stream.ReceiveNext();
        Health = curHealth.x;
        MaxHealth = curHealth.y;
    }
}
