// Stands in for the Unity engine: audio clips, sources and listener (state only, no sound).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        bool _paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public List<AudioClip> oneShots { get; } = new List<AudioClip>();
        public List<float> oneShotVolumes { get; } = new List<float>();
        /// <summary>
        /// Stays playing until Stop or Pause; in Unity a non-looping clip stops at its end.
        /// </summary>
        public void Play() { isPlaying = clip != null; _paused = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { oneShots.Add(clip); oneShotVolumes.Add(volume * volumeScale); }
        public void Stop() { isPlaying = false; _paused = false; }
        public void Pause() { _paused = isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying |= _paused; _paused = false; }
    }

    public sealed class AudioListener : Behaviour { }
}
