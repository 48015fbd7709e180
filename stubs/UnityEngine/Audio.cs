// Stands in for the Unity engine: audio clips, sources and listener (state only, no sound).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public float panStereo { get; set; }
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        bool _paused;
        public void Play() { isPlaying = clip != null; _paused = false; }
        public void Play(ulong delay) => Play();
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) => oneShots.Add(clip);
        public void Stop() { isPlaying = false; _paused = false; time = 0f; }
        public void Pause() { if (isPlaying) { isPlaying = false; _paused = true; } }
        public void UnPause() { if (_paused) { isPlaying = true; _paused = false; } }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
