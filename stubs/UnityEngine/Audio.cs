// Stand-in for UnityEngine's audio: clips and sources keep their settings and play state; nothing is heard.
using System;

namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        public int samples { get; set; }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;

        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public sealed partial class AudioSource : Behaviour
    {
        [NonSerialized] private bool _playing;
        [NonSerialized] private bool _paused;
        [NonSerialized] private float _startedAt;
        [NonSerialized] private float _pausedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;

        /// <summary>The clip that PlayOneShot was last given, and how often it was called (nothing is heard).</summary>
        public AudioClip LastOneShot { get; private set; }
        public int OneShots { get; private set; }

        private float Played
        {
            get { return ((_paused ? _pausedAt : Time.time) - _startedAt) * Mathf.Abs(pitch); }
        }

        /// <summary>A source plays its clip to its end, or forever when looping.</summary>
        public bool isPlaying
        {
            get
            {
                if (!_playing || _paused || clip == null || !isActiveAndEnabled) return false;
                return loop || Played < clip.length;
            }
        }

        public float time
        {
            get
            {
                if (!_playing || clip == null || clip.length <= 0f) return 0f;
                return loop ? Mathf.Repeat(Played, clip.length) : Mathf.Min(Played, clip.length);
            }
            set
            {
                _startedAt = (_paused ? _pausedAt : Time.time) - value / Mathf.Max(Mathf.Abs(pitch), 0.0001f);
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            _playing = true;
            _paused = false;
            _startedAt = Time.time;
        }

        /// <summary>
        /// The delay is ignored in this stub, so the clip starts at once, while Unity delays the
        /// start by that many samples at a 44100 Hz reference rate.
        /// </summary>
        public void Play(ulong delay)
        {
            Play();
        }

        public void PlayDelayed(float delay)
        {
            Play();
            _startedAt += delay;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
        }

        public void Pause()
        {
            if (!_playing || _paused) return;
            _paused = true;
            _pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _startedAt += Time.time - _pausedAt;
            _paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            LastOneShot = clip;
            OneShots++;
        }
    }

    public sealed partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
