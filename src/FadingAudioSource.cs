/*
 * Cross-fades one AudioSource between clips. Fade stores the next clip, its target volume and its
 * loop flag, then either starts a fade-out if audio is playing or switches at once. Update lowers
 * the volume at FadeSpeed per second down to FadeOutThreshold, swaps the clip and raises the
 * volume back toward the stored target. Enabling and disabling the component starts and stops the
 * source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FadingAudioSource : MonoBehaviour
{

	public float FadeOutThreshold = 0.05f;
	public float FadeSpeed = 0.05f;

	public AudioClip Clip { get { return audioSource.clip; } }
	public bool IsPlaying { get { return audioSource.isPlaying; } }
	public bool Loop { get { return audioSource.loop; } }
	public float Volume { get { return audioSource.volume; } }

	public enum FadeState
	{
		None,
		FadingOut,
		FadingIn
	}

	private AudioSource audioSource;
	private FadeState fadeState;
	private AudioClip nextClip;
	private bool nextClipLoop;
	private float nextClipVolume;

	/// <summary>
	/// Fades from the current AudioClip to a new AudioClip
	/// </summary>
	/// <param name="clip">New AudioClip..</param>
	/// <param name="volume">The new AudioClip's volume.</param>
	/// <param name="loop">Should the new AudioClip loop?</param>
	public void Fade(AudioClip clip, float volume, bool loop)
	{
		// A null clip, or the clip already loaded, leaves everything unchanged.
		if (clip == null || clip == audioSource.clip)
		{
			return;
		}
		
		nextClip = clip;
		nextClipVolume = volume;
		nextClipLoop = loop;

		if (audioSource.enabled)
		{
			if (IsPlaying)
			{
				fadeState = FadeState.FadingOut;
			} else {
				FadeToNextClip();
			}
		} else {
			FadeToNextClip();
		}
	}

	public void Play()
	{
		fadeState = FadeState.FadingIn;
		audioSource.Play();
	}

	public void Stop()
	{
		audioSource.Stop();
		fadeState = FadeState.None;
	}

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		// Starting at zero lets the first clip fade in from silence.
		audioSource.volume = 0;
	}

	private void FadeToNextClip()
	{
		// The volume is left as it is, so the new clip fades in from wherever the volume stands,
		// such as near FadeOutThreshold after a fade-out.
		audioSource.clip = nextClip;
		audioSource.loop = nextClipLoop;
		fadeState = FadeState.FadingIn;

		if (audioSource.enabled)
		{
			audioSource.Play();
		}
	}

	void OnDisable()
	{
		audioSource.enabled = false;
		Stop();
	}

	void OnEnable()
	{
		audioSource.enabled = true;
		Play();
	}

	void Update()
	{
		if (!audioSource.enabled)
		{
			return;
		}

		if (fadeState == FadeState.FadingOut)
		{
			if (audioSource.volume > FadeOutThreshold)
			{
				// With FadeSpeed 0.05, going from a volume of 1.0 down to 0.05 takes about 19
				// seconds.
				audioSource.volume -= FadeSpeed * Time.deltaTime;
			} else {
				FadeToNextClip();
			}
		}
		else if (fadeState == FadeState.FadingIn)
		{
			if (audioSource.volume < nextClipVolume)
			{
				audioSource.volume += FadeSpeed * Time.deltaTime;
			} else {
				fadeState = FadeState.None;
			}
		}
	}
}
