/*
 * Turns stored volume settings into playback levels and plays clips through two channels: one-shot
 * sounds on an AudioSource found or added on the main camera's AudioListener object, and music
 * through the injected music player. Each setting is read from the key-value store under the
 * SETTINGS group when one was passed in, otherwise from PlayerPrefs. Setters write PlayerPrefs
 * and, when a store is present, the store too. Every play call multiplies the caller's volume by
 * the category level and the master level before handing it on.
 */
using System;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;

namespace Evolution.Implementations
{
    public class AudioService:IAudioService
    {
        #region Lazy Initializer

        /// <summary>
        /// Both cached components are filled lazily by the properties below, never in the
        /// constructors.
        /// </summary>
        private AudioListener _audioListener = default(AudioListener);
        private AudioSource _audioSource = default(AudioSource);
        private IMusicPlayer _musicPlayer;
        /// <summary>
        /// Null when built with the one-argument constructor; then every getter reads PlayerPrefs
        /// and setters write only there.
        /// </summary>
        private readonly ILocalKeyValueStore _localKeyValueStore;

        public AudioService(IMusicPlayer musicPlayer)
        {
            this._musicPlayer = musicPlayer;
        }

        public AudioService(IMusicPlayer musicPlayer, ILocalKeyValueStore localKeyValueStore)
        {
            this._musicPlayer = musicPlayer;
            this._localKeyValueStore = localKeyValueStore;
        }
        #endregion

        public float MasterVolume {
            get {
                // With a store, PlayerPrefs is not consulted: a missing or unparsable entry gives
                // 1.0 even if PlayerPrefs holds another value.
                if (this._localKeyValueStore == null)
                    return PlayerPrefs.GetFloat("MasterVolume", 1.0f);
                string storedValue;
                if (this._localKeyValueStore.TryGetValue("SETTINGS", "MasterVolume", out storedValue))
                {
                    float volume;
                    if (float.TryParse(storedValue, out volume))
                        return volume;
                }
                return 1.0f;
            }
            set { 
                // The music source gets the unclamped value times the music level, while only the
                // clamped value is persisted.
                this._musicPlayer.AudioSource.volume = value * this.MusicVolume;
                PlayerPrefs.SetFloat("MasterVolume", Mathf.Clamp01(value));
                if (this._localKeyValueStore != null)
                    this._localKeyValueStore.SetValue("SETTINGS", "MasterVolume", Mathf.Clamp01(value).ToString(), true);
            }
        }

        public float MusicVolume {
            get {
                if (this._localKeyValueStore == null)
                    return PlayerPrefs.GetFloat ("MusicVolume", 1.0f);
                string storedValue;
                if (this._localKeyValueStore.TryGetValue("SETTINGS", "MusicVolume", out storedValue))
                {
                    float volume;
                    if (float.TryParse(storedValue, out volume))
                        return volume;
                }
                return 1.0f;
            }
            set { 
                // Music playing now is rescaled by the master level, e.g. music 0.5 with master
                // 0.8 sets the source to 0.4.
                this._musicPlayer.AudioSource.volume = value * this.MasterVolume;
                PlayerPrefs.SetFloat("MusicVolume", Mathf.Clamp01(value));
                if (this._localKeyValueStore != null)
                    this._localKeyValueStore.SetValue("SETTINGS", "MusicVolume", Mathf.Clamp01(value).ToString(), true);
            }
        }

        public float EffectsVolume {
            get {
                if (this._localKeyValueStore == null)
                    return PlayerPrefs.GetFloat ("EffectsVolume", 1.0f);
                string storedValue;
                if (this._localKeyValueStore.TryGetValue("SETTINGS", "EffectsVolume", out storedValue))
                {
                    float volume;
                    if (float.TryParse(storedValue, out volume))
                        return volume;
                }
                return 1.0f;
            }
            set { 
                // No source is touched here; the new level only affects later PlayEffect calls.
                PlayerPrefs.SetFloat("EffectsVolume", Mathf.Clamp01(value));
                if (this._localKeyValueStore != null)
                    this._localKeyValueStore.SetValue("SETTINGS", "EffectsVolume", Mathf.Clamp01(value).ToString(), true);
            }
        }

        private AudioListener AudioListener {
            get
            {
                // Cached until destroyed (e.g. with its camera on a scene change); needs Camera.main
                // with an AudioListener, otherwise this throws on lookup.
                return this._audioListener != null ? this._audioListener : (this._audioListener = Camera.main.GetComponent<AudioListener> ());
            }
        }

        private AudioSource AudioSource {
            get
            {
                // Unity's overloaded null check also treats a destroyed source as null, so it is
                // looked up again on the listener's object, or added there if absent.
                if (this._audioSource != null) 
                    return this._audioSource;
                if (!this.AudioListener.gameObject.TryGetComponent<AudioSource>(out this._audioSource))
                    this._audioSource = this.AudioListener.gameObject.AddComponent<AudioSource>();
                return this._audioSource;
            }
        }

        #region Audio Functions
        /// <summary>
        /// Played as a one-shot on the listener's source, not on the music player, so it neither
        /// loops nor replaces current music; e.g. volume 1 with music 0.5 and master 0.8 plays at
        /// 0.4.
        /// </summary>
        public AudioSource PlayMusic (AudioClip clip, float volume, float pitch = 1f)
        {
            volume *= this.MusicVolume * this.MasterVolume;
            return this.Play (clip, volume, pitch);
        }

        /// <summary>
        /// Goes to the music player, which replaces whatever clip it is playing.
        /// </summary>
        public AudioSource PlayMusic (AudioClip clip, float volume, bool loop, float pitch = 1f)
        {
            volume *= this.MusicVolume * this.MasterVolume;
            return this._musicPlayer.Play (clip, volume, loop, pitch);
        }

        public AudioSource PlayEffect (AudioClip clip, float volume, float pitch = 1f)
        {
            volume *= this.EffectsVolume * this.MasterVolume;
            return this.Play (clip, volume, pitch);
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Pitch is set on the shared source before the one-shot, so it stays set for later calls
        /// until changed.
        /// </summary>
        private AudioSource Play (AudioClip clip, float volume, float pitch = 1f)
        {
            this.AudioSource.pitch = pitch;
            this.AudioSource.PlayOneShot (clip, volume);
            return this.AudioSource;
        }
        #endregion
    }
}
