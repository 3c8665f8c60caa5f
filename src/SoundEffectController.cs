/*
 * Plays button sounds. Awake registers this instance on GameManager as soundEffectController and
 * keeps it across scene loads, so a click that loads a scene is heard in the next one;
 * PlayButtonSoundEffect plays the chosen clip on the object's AudioSource.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundEffectController : MonoBehaviour
{
    public AudioClip[] buttonClips;
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        GameManager.Instance.soundEffectController = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayButtonSoundEffect(int index)
    {
        audioSource.clip = buttonClips[index];
        audioSource.Play();
    }
}
