/*
 * Base component with empty SpawnIn and SpawnOut hooks for subclasses. It caches its AudioSource
 * on Start and runs in edit mode too.
 */
using UnityEngine;

[ExecuteAlways]
public class Spawnable : MonoBehaviour
{
    private AudioSource _audioSource;

    // Start is called before the first frame update
    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    [Tooltip("Play events for spawning this object in.\n[PLAY MODE ONLY]")]
    public virtual void SpawnIn()
    {
    }

    [Tooltip("Play events for spawning this object out.\n[PLAY MODE ONLY]")]
    public virtual void SpawnOut()
    {
    }
}
