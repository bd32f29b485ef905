// Stand-in for the Pyro Particles effects asset: a timed effect base, a fading looping sound, a collision hook.
using UnityEngine;

namespace DigitalRuby.PyroParticles
{
    /// <summary>Receives collisions forwarded by another object.</summary>
    public interface ICollisionHandler
    {
        void HandleCollision(GameObject obj, Collision c);
    }

    /// <summary>
    /// An effect that runs for Duration seconds (if Duration > 0): Start plays the sound, Update
    /// counts elapsed time and calls Stop when Duration has passed. Stop destroys the gameObject
    /// StopTime seconds later; the sound runs on until then (a derived effect fades it out).
    /// </summary>
    public class FireBaseScript : MonoBehaviour
    {
        public AudioSource AudioSource;
        public float StartTime = 1f;
        public float StopTime = 3f;
        public float Duration = 2f;

        protected float elapsed;
        bool stopped;

        protected virtual void Awake() { }
        protected virtual void Start()
        {
            if (AudioSource != null) AudioSource.Play();
        }
        protected virtual void Update()
        {
            if (stopped) return;
            elapsed += Time.deltaTime;
            if (Duration > 0f && elapsed >= Duration) Stop();
        }
        public virtual void Stop()
        {
            if (stopped) return;
            stopped = true;
            Destroy(gameObject, StopTime);
        }
    }

    /// <summary>
    /// Loops a sound: volume fades in over startTime seconds after Play, and out over stopTime
    /// seconds after Stop, when the sound is stopped. Update must be called each frame.
    /// </summary>
    public class LoopingAudioSource
    {
        readonly AudioSource AudioSource;
        readonly float startTime, stopTime;
        float TargetVolume;
        float fade;          // 0..1 envelope
        bool playing, stopping;

        public LoopingAudioSource(MonoBehaviour script, AudioSource audioSource, float startTime, float stopTime)
        {
            AudioSource = audioSource;
            this.startTime = startTime;
            this.stopTime = stopTime;
            if (audioSource != null)
            {
                TargetVolume = audioSource.volume;
                audioSource.loop = true;
                audioSource.volume = 0f;
            }
        }

        public void Play()
        {
            if (AudioSource == null) return;
            playing = true; stopping = false;
            fade = startTime > 0f ? 0f : 1f;
            AudioSource.volume = TargetVolume * fade;
            AudioSource.Play();
        }

        public void Stop() { if (playing) stopping = true; }

        public void Update()
        {
            if (AudioSource == null || !playing) return;
            if (stopping)
            {
                fade = stopTime > 0f ? fade - Time.deltaTime / stopTime : 0f;
                if (fade <= 0f) { fade = 0f; playing = stopping = false; AudioSource.Stop(); }
            }
            else if (fade < 1f)
            {
                fade = startTime > 0f ? Mathf.Min(1f, fade + Time.deltaTime / startTime) : 1f;
            }
            AudioSource.volume = TargetVolume * fade;
        }
    }
}
