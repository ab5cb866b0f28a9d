/*
 * A damageable target that flashes. DamageFlash sets flashAmount to 1. Each frame the value goes
 * to the "_FlashAmount" shader property of the first child renderer tagged "DamageFlash", then
 * drops by 2 per second, so the flash lasts about half a second.
 */
using UnityEngine;

public class GenericTarget : ArenaObject
{
    [SerializeField] public Renderer[] childrenComponents;

    public Material m_FlashTarget;
    public float flashAmount;

    void Start()
    {
        childrenComponents = gameObject.GetComponentsInChildren<Renderer>();
        
        foreach (var childRenderer in childrenComponents)
        {
            if (childRenderer.gameObject.CompareTag("DamageFlash"))
            {
                // Reading material gives this renderer its own material instance, so only this
                // target flashes.
                m_FlashTarget = childRenderer.material;
                return;
            }
        }
    }

    public override void Update()
    {
        if (m_FlashTarget != null)
            m_FlashTarget.SetFloat("_FlashAmount", flashAmount);

        if (flashAmount> 0)
            flashAmount -= Time.deltaTime * 2;
        
        base.Update();
    }

    public void DamageFlash()
    {
        flashAmount = 1;
    }
}
