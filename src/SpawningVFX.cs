using System;
using UnityEngine;
using UnityEngine.VFX;

[Serializable]
public class SpawningVFX : MonoBehaviour
{
    public VisualEffect VFX;

    public DroneMaterial MatController;

    private float _dissolve;

    // Start is called before the first frame update
    private void Start()
    {
        // Replaces any Inspector assignment; Update needs a DroneMaterial on this same GameObject.
        MatController = gameObject.GetComponent<DroneMaterial>();
    }

    private void PlayVFX()
    {
        // Does nothing when no VisualEffect is assigned.
        if (VFX != null) VFX.Play();
    }

    private void StopVFX()
    {
        if (VFX != null) VFX.Stop();
    }

    // Update is called once per frame
    private void Update()
    {
        _dissolve = MatController.DissolveProgress;
    }
}
