/*
 * Plays the clip at index i through the AudioSource on this GameObject, stopping the current track
 * first. Awake replaces any assigned Source.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicList : MonoBehaviour
{
    public AudioClip[] Clips;
    public AudioSource Source;

    public void PlayTrack(int i)
    {
        Source.Stop();
        Source.clip = Clips[i];
        Source.Play();
    }

    void Awake()
    {
        Source = GetComponent<AudioSource>();
    }
}
