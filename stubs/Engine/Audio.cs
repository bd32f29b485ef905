// Stand-in for Unity's audio: clips and sources that only keep track of what is playing (no sound).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }
    }

    // A played clip counts as playing until Stop or, unless looping, until clip.length seconds of
    // Time.time have passed; a disabled source plays nothing.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        // Read-back for hosts and tests: the last clip started by Play or PlayOneShot, and how many.
        [field: System.NonSerialized]
        public AudioClip lastPlayed { get; private set; }
        [field: System.NonSerialized]
        public int playCount { get; private set; }

        // Not copied by Instantiate: a clone starts silent.
        [System.NonSerialized] private bool playing;
        [System.NonSerialized] private float clipEnd;
        [System.NonSerialized] private float oneShotEnd;
        [System.NonSerialized] private bool paused;
        [System.NonSerialized] private float pausedAt;

        public bool isPlaying
        {
            get
            {
                if (paused || !isActiveAndEnabled)
                {
                    return false;
                }
                bool clipPlaying = playing && (loop || Time.time < clipEnd);
                return clipPlaying || Time.time < oneShotEnd;
            }
        }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            playing = true;
            paused = false;
            clipEnd = Time.time + clip.length;
            Record(clip);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || !isActiveAndEnabled)
            {
                return;
            }
            oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length);
            Record(clip);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            oneShotEnd = 0f;
        }

        public void Pause()
        {
            if (!paused)
            {
                paused = true;
                pausedAt = Time.time;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                float held = Time.time - pausedAt;
                clipEnd += held;
                oneShotEnd += held;
            }
        }

        private void Record(AudioClip played)
        {
            lastPlayed = played;
            playCount++;
        }
    }
}
