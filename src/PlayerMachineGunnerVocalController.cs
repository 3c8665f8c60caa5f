/*
 * Plays the gunner's voice lines on one required AudioSource. Win stops whatever is playing and
 * plays the first win clip. Lose and success lines pick a random clip but only start if nothing is
 * playing. Success lines are skipped once the game is won or lost, and they start after a
 * one-second delay.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class PlayerMachineGunnerVocalController : MonoBehaviour
{
    private AudioSource audioSource;

    public AudioClip[] successVocalClips;
    public AudioClip[] winVocalClips;
    public AudioClip[] loseVocalClips;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {

    }

    public void PlayWinVocal()
    {
        // Stopping first makes isPlaying false, so the win line always plays, even over another
        // line.
        audioSource.Stop();

        audioSource.clip = winVocalClips[0];
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    public void PlayLoseVocal()
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can be
        // chosen; an empty array throws.
        audioSource.clip = loseVocalClips[Random.Range(0, loseVocalClips.Length)];
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    public void PlaySuccesVocalToKillEnemyGunner()
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose) return;

        audioSource.clip = successVocalClips[Random.Range(0, successVocalClips.Length)];
        if (!audioSource.isPlaying && !GameManager.Instance.gameLose)
        {
            // The one-second delay lets the kill or explosion sound come first.
            audioSource.PlayDelayed(1);
        }
    }

    public void PlaySuccesVocalToDestroyEnemyVehicle()
    {
        if (GameManager.Instance.gameWin || GameManager.Instance.gameLose) return;

        audioSource.clip = successVocalClips[Random.Range(0, successVocalClips.Length)];
        if (!audioSource.isPlaying && !GameManager.Instance.gameLose)
        {
            audioSource.PlayDelayed(1);
        }
    }
}
