/*
 * Plays one randomly chosen clip from audioClips on this object's AudioSource when the ragdoll
 * appears.
 */
using UnityEngine;

public class RagdollAudioController : MonoBehaviour
{
    private AudioSource audioSource;
    public AudioClip[] audioClips;
    public Rigidbody rigidBody;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }
}
