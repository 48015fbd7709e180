/*
 * Keeps one AudioSource on a GameObject that survives scene loads and plays music on it, with each
 * Play call reconfiguring and restarting that single source.
 */
using Evolution.Interfaces;
using UnityEngine;

namespace Evolution.Implementations
{
    public class MusicPlayer: IMusicPlayer {

        private GameObject _instance;
        private AudioSource _audioSource;
        public AudioSource AudioSource
        {
            get { return _audioSource;}
            private set{ _audioSource = value;}
        }

        public MusicPlayer()
        {
            this._instance = new GameObject("MusicPlayer");
            GameObject.DontDestroyOnLoad(this._instance);
            this.AudioSource = this._instance.AddComponent<AudioSource>();
        }

        /// <summary>
        /// Setting the clip and calling Play stops any current track, so only one piece of music
        /// plays at a time.
        /// </summary>
        public AudioSource Play(AudioClip clip, float volume, bool loop = false, float pitch = 1.0f)
        {
            this.AudioSource.loop = loop;
            this.AudioSource.pitch = pitch;
            this.AudioSource.volume = volume;
            this.AudioSource.clip = clip;
            this.AudioSource.Play();
            return this.AudioSource;
        }
    }
}
