/*
 * Plays one of two clips on the object's AudioSource, or stays silent, according to state. The
 * coroutine runs the switch once at Start and then ends, so state is read only at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public enum SoundState
    {
        Silent,
        SoundClip1,
        SoundClip2
    };

    public SoundState state;

    public AudioClip SoundClip1;
    public AudioClip SoundClip2;

    public static bool Alive;

    void Start()
    {
        // Enabling the source and loading SoundClip1 first means it holds a clip even in the
        // Silent state.
        gameObject.GetComponent<AudioSource>().enabled = true;
        gameObject.GetComponent<AudioSource>().clip = SoundClip1;

        StartCoroutine("Sounds");
    }

    IEnumerator Sounds()
    {
        switch (state)
        {
            case (SoundState.Silent):
                Silent();
                break;
            case (SoundState.SoundClip1):
                PlaySoundClip1();
                break;
            case (SoundState.SoundClip2):
                PlaySoundClip2();
                break;
        }

        yield return null;
    }

    void Silent()
    {
        gameObject.GetComponent<AudioSource>().Stop();
    }
    void PlaySoundClip1()
    {
        gameObject.GetComponent<AudioSource>().clip = SoundClip1;
        gameObject.GetComponent<AudioSource>().Play();
    }
    void PlaySoundClip2()
    {
        gameObject.GetComponent<AudioSource>().clip = SoundClip2;
        gameObject.GetComponent<AudioSource>().Play();
    }
}
