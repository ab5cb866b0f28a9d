/*
 * Drives a dissolve transition on the listed renderers, along with a matching spawn visual effect
 * and light. SpawnIn and SpawnOut choose a direction and reset progress to 0 or 1. Each frame,
 * Update pushes the progress into every material, the effect and the light height. In play mode it
 * then steps progress toward the other end at timeMultipier per second, so a multiplier of 2
 * finishes in half a second.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.VFX;

public class DroneMaterial : Spawnable
{
    public Renderer[] _droneMaterials;
    [Tooltip("Controls the dissolve progress across listed materials.\n[AUTOMATIC IN PLAY MODE]")]
    [SerializeField][Range(0, 1)]
    private float _dissolveProgress;
    [Tooltip("How many times faster than ONE SECOND transitions should take.")]
    public float timeMultipier;

    public float DissolveProgress
    {
        get => _dissolveProgress;
        set => _dissolveProgress = value;
    }
    
    private static readonly int s_transition = Shader.PropertyToID("_Transition");
    private static readonly int s_offsetPosition = Shader.PropertyToID("_OffsetPosition");

    private bool _spawnIn;
    
    public VisualEffect spawnEffect;
    public Light spawnLight;
    private HDAdditionalLightData spawnLightData;
    public float spawnLightPosition;
    
    private void Start()
    {
        if (Application.isPlaying)
        {
            SpawnIn();
        }
    }

    public override void SpawnIn()
    {
        base.SpawnIn();
        _spawnIn = true;
        _dissolveProgress = 0;
    }

    public override void SpawnOut()
    {
        base.SpawnOut();
        _spawnIn = false;
        _dissolveProgress = 1;
    }

    public void DirectVFX()
    {
        if (spawnEffect == null)
        {
            return;
        }
        spawnEffect.SetFloat("Progress", _dissolveProgress);
        // The effect and light run only away from the ends. For example, 0.5 plays, while 0.03 or
        // 0.97 stops and hides the light.
        if (_dissolveProgress < 0.05 || _dissolveProgress > 0.95)
        {
            spawnEffect.Stop();
            if (spawnLight != null)
            {
                spawnLight.enabled = false;
            }
        }
        else
        {
            spawnEffect.Play();
            if (spawnLight != null)
            {
                spawnLight.enabled = true;
            }
        }
    }

    public void DirectVFXLight()
    {
        // Maps progress 0..1 to a local height of -0.8..0.8, so 0.25 gives -0.4.
        float height = Mathf.Lerp(-0.8f, 0.8f, _dissolveProgress);
        Vector3 newVector = new Vector3(0, height, 0);
        if (spawnLight != null)
        {
            spawnLight.transform.localPosition = newVector;
        }
    }

    private void Update()
    {
        if (_droneMaterials.Length == 0)
        {
            return;
        }

        foreach (var mat in _droneMaterials)
        {
            // Play mode writes to a per-renderer material instance. Edit mode writes to the shared
            // asset, so the inspector slider previews the dissolve without creating instances.
            Material transitionMaterial = Application.isPlaying ? mat.material : mat.sharedMaterial;
            transitionMaterial.SetFloat(s_transition, _dissolveProgress);
            transitionMaterial.SetFloat(s_offsetPosition, mat.transform.localPosition.y);
        }
        DirectVFX();
        DirectVFXLight();
        if (Application.isPlaying)
        {
            switch (_spawnIn)
            {
                // A step can overshoot the end. At 0.98 with a step of 0.05, progress becomes 1.03
                // and then stops changing, because the Range attribute only limits the inspector.
                case true when _dissolveProgress < 1:
                    _dissolveProgress += Time.deltaTime * timeMultipier;
                    break;
                case false when _dissolveProgress > 0:
                    _dissolveProgress -= Time.deltaTime * timeMultipier;
                    break;
            }
        }
    }
}
