/*
 * Pushes the three stored levels into exposed AudioMixer parameters at start, and the public
 * setters let other code resend a level after changing its field. The values reach the mixer
 * unchanged, so they must be in that parameter's own units.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundController : MonoBehaviour
{
    public AudioMixer masterMixer;

    public float MasterVolLevel;
    public float MusicVolLevel;
    public float SoundVolLevel;

    // Start is called before the first frame update
    void Start()
    {
        SetMasterVolume();
        SetSfxVolume();
        SetMusicVolume();
    }
    public void SetMasterVolume()
    {
        masterMixer.SetFloat("MasterVol", MasterVolLevel);
    }
    public void SetMusicVolume()
    {
        masterMixer.SetFloat("MusicVol", MusicVolLevel);
    }
    public void SetSfxVolume()
    {
        masterMixer.SetFloat("EffectVol", SoundVolLevel);
    }
}
