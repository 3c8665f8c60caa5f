/*
 * Plays the menu and scene music. Awake registers this instance on GameManager as
 * soundMusicController and keeps it across scene loads, so the music plays on into the next
 * scene until a scene stops it; PlayMusic puts the chosen clip on the object's AudioSource and plays it,
 * looping or once, and StopMusic stops it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundMusicController : MonoBehaviour
{
    public AudioClip[] musicClips;
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        GameManager.Instance.soundMusicController = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayMusic(int index, bool loop)
    {
        audioSource.clip = musicClips[index];
        audioSource.loop = loop;
        audioSource.Play();
    }

    public void StopMusic()
    {
        audioSource.Stop();
    }
}
