/*
 * Plays a UI sound effect through the IAudioService when the event chosen in StartTrigger occurs.
 * That event can be a pointer click, press or release, or a lifecycle step from Awake to
 * OnDestroy. Awake resolves the clip and the service, and each event handler checks StartTrigger
 * and calls Play. The AudioSource returned by the service is kept so that Stop, Pause and Resume
 * can act on the playback.
 */
using System;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Evolution
{
    public class UiPlaySound : MonoBehaviour,IPointerClickHandler,IPointerUpHandler,IPointerDownHandler
    {
        /// <summary>
        /// Optional; when left empty, Awake fills it from SoundLibrary using Sound.
        /// </summary>
        public AudioClip AudioClip;
        public SoundType Sound;

        private IAudioService _audioService;
        private AudioSource _audio;

        /// <summary>
        /// Range only limits the inspector slider; values set from code are passed through
        /// unchanged.
        /// </summary>
        [Range(0f, 1f)]
        public float Volume = 1f;

        [Range(0f, 2f)]
        public float Pitch = 1f;

        public TriggerSoundOn StartTrigger = TriggerSoundOn.OnClick;

        void Awake()
        {
            if (AudioClip == null)
            {
                // Throws if the library has no entry for Sound, which ends Awake before the
                // service is looked up.
                AudioClip = SoundLibrary.Instance.GetSound(Sound);
            }

            _audioService = ServiceContainer.Instance.GetService<IAudioService>();
            if (_audioService == null)
            {
                Debug.LogError("Could not find audio service! Removing component!");
                // Without the service the component removes itself; the removal waits for the
                // frame end, so Play does nothing until then.
                Destroy(this);
                return;
            }

            // OnAwake is handled here, after the service check, so that Play has a service to use.
            if (StartTrigger == TriggerSoundOn.OnAwake)
                this.Play();
        }
        void Start()
        {
            if (StartTrigger == TriggerSoundOn.OnStart)
                this.Play();
        }

        void OnEnable()
        {
            if (StartTrigger == TriggerSoundOn.OnEnable)
                this.Play();
        }

        void OnDisable()
        {
            if (StartTrigger == TriggerSoundOn.OnDisable)
                this.Play();
        }

        public void Play()
        {
            if (_audioService != null)
                _audio = _audioService.PlayEffect(AudioClip, Volume, Pitch);
        }

        public void Stop()
        {
            if (_audio != null)
                _audio.Stop();
        }

        public void Pause()
        {
            if (_audio != null)
                _audio.Pause();
        }

        public void Resume()
        {
            if (_audio != null)
                _audio.UnPause();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (StartTrigger == TriggerSoundOn.OnClick)
                this.Play();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (StartTrigger == TriggerSoundOn.OnRelease)
                this.Play();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (StartTrigger == TriggerSoundOn.OnDown)
                this.Play();
        }

        void OnDestroy()
        {
            if (StartTrigger == TriggerSoundOn.OnDestroy)
                this.Play();
        }


    }
}
