/*
 * Plays the dialogue clips in order on one AudioSource. Each line goes to the next character in
 * turn, whose animator holds its speaking flags for the clip's length. Example with three clips
 * and two characters: clip 0 goes to character 0, clip 1 to character 1, and clip 2 back to
 * character 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DialogManager : MonoBehaviour
{
    public Animator[] Characters;
    AudioSource CharAudioSource;
    public AudioClip[] Dialoges;

    int DialogCount = 0;
    int CharNum = 0;

    // Start is called before the first frame update
    void Start()
    {
        CharAudioSource = GetComponent<AudioSource>();

        StartCoroutine(PlayCoroutine());
    }

    IEnumerator PlayCoroutine()
    {
        // Play audios
        CharAudioSource.clip = Dialoges[DialogCount];
        CharAudioSource.Play();
        DialogCount++;

        // Play animations
        Characters[CharNum].SetBool("Speak", true);
        Characters[CharNum].SetBool("Speak Body Move", true);
        // Waits for the clip's length before clearing the flags and moving on.
        yield return new WaitForSeconds(CharAudioSource.clip.length);
        Characters[CharNum].SetBool("Speak", false);
        Characters[CharNum].SetBool("Speak Body Move", false);

        // Wraps the speaker index, so there can be fewer characters than clips.
        if (CharNum < Characters.Length - 1)
        {
            CharNum++;
        }
        else
        {
            CharNum = 0;
        }

        if (DialogCount < Dialoges.Length)
        {
            // Each line starts a fresh coroutine once the previous one has waited out its clip,
            // and the chain stops after every clip has played.
            StartCoroutine(PlayCoroutine());
        }
    }
}
