/*
 * Plays one of three interface clips through the required AudioSource, which is fetched in
 * OnEnable. Each play call swaps the clip, so a new sound cuts off the current one.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class InterfaceSounds : MonoBehaviour
{
    private AudioSource _audioSource;
    public AudioClip NewPlayer;
    public AudioClip NewReady;
    public AudioClip CountDown;

    void OnEnable()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    public void Audio_NewPlayer()
    {
        _audioSource.clip = NewPlayer;
        _audioSource.Play();
    }

    public void Audio_NewReady()
    {
        _audioSource.clip = NewReady;
        _audioSource.Play();
    }

    public void Audio_CountDown()
    {
        _audioSource.clip = CountDown;
        _audioSource.Play();
    }
}
