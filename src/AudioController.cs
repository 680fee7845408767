/*
 * Holds the music and effects sources for the instance that woke last; PlaySFX layers one-shot
 * effects, and ChangeSong swaps and restarts the music.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public static AudioController instance;

    public AudioSource musicSource;
    public AudioSource sfxSource;

    private void Awake()
    {
        instance = this;
    }

    public void PlaySFX(AudioClip clip)
    {
        sfxSource.PlayOneShot(clip);
    }

    public void ChangeSong(AudioClip song)
    {
        musicSource.clip = song;
        musicSource.Play();
    }
}
