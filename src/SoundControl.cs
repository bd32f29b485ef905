/*
 * Keeps one sound effect player alive across scene loads and plays clips on its numbered
 * AudioSource channels; GameControl.buttonClick plays its click on channel 0.
 */
using UnityEngine;

/// <summary>
/// Scene-persistent sound effect player with numbered channels (0 interface, 1 objects, 2 shots).
/// </summary>
public class SoundControl : MonoBehaviour
{
    public static SoundControl control;

    public AudioSource[] channels;

    private void Awake()
    {
        // The first instance is kept, and any later copy is destroyed.
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this)
        {
            Destroy(gameObject);
        }
    }

    public void playSoundFX(AudioClip clip, int channel)
    {
        // Replacing the clip cuts off whatever was still playing on that channel.
        channels[channel].clip = clip;
        channels[channel].Play();
    }

    public void playRandomSoundFX(AudioClip[] clips, int channel)
    {
        playSoundFX(clips[Random.Range(0, clips.Length)], channel);
    }

    public void playAdjustedSoundFX(AudioClip clip, int channel, float volume, float pitch)
    {
        // Volume and pitch stay on the channel for later plays.
        channels[channel].volume = volume;
        channels[channel].pitch = pitch;
        playSoundFX(clip, channel);
    }

    public void playAdjustedPlayOneShot(AudioClip clip, int channel, float volume, float pitch)
    {
        channels[channel].pitch = pitch;
        // Layers over the channel's current sound instead of replacing it.
        channels[channel].PlayOneShot(clip, volume);
    }
}
