using UnityEngine;

public class Bullet : MonoBehaviour
{
    public GameObject HitPrefab;

    /// <summary>
    /// CanFireBullets assigns this right after Instantiate.
    /// </summary>
    public BulletProperties.DamageUnit damageUnit;

    //* Allows me to pipe in damage amounts from a prefab.
    public void SetDamageUnit(BulletProperties.DamageUnit damageUnit)
    {
        this.damageUnit = damageUnit;
    }

    /// <summary>
    /// Damage and the hit effect happen on contact entry. The bullet itself is removed only when
    /// contact continues into OnCollisionStay.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        // ~Attempts to deal damage to whichever object is holding the ArenaObject class.
        AttemptToDamage(collision);
        Instantiate(HitPrefab, transform.position, transform.rotation);
    }

    private void OnCollisionStay(Collision collision)
    {
        // ~Destroys bullet if it is within contact for more than 2 frames ( stay collision )
        Destroy(gameObject);
    }

    private void AttemptToDamage(Collision collision)
    {
        //! The collided object or one of its parents has to have an ArenaObject script!
        var localComponent = collision.transform.GetComponentInParent<ArenaObject>();

        if (localComponent == null)
            return;

        localComponent.DealDamage(damageUnit);
        Debug.Log($"{localComponent.transform.name} took {damageUnit.impactDamage} of impact damage");
    }
}
