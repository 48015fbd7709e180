/*
 * Plays an audio clip through the shared audio service when one chosen trigger fires, either a
 * pointer event on the UI element or a Unity lifecycle message. Each handler returns early unless
 * Trigger matches it, so only the selected source ever starts the clip. The AudioSource returned
 * by the service is kept so that Stop, Pause and Resume act on the most recently played instance.
 * The component also listens for screen changes and stops playback when the new screen is not
 * among the PlayInScreens flags.
 */
using System;
using Evolution;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayMusicClip : MonoBehaviour,
    IPointerClickHandler,
    IPointerDownHandler,
    IPointerUpHandler
{
    private IAudioService _audioService;
    private AudioSource _audioSource;

    public AudioClip Clip;
    public bool Loop;
    [Range(0, 1f)] public float Pitch = 1.0f;
    [EnumFlag("Continue Playing In")]
    public Assets.Scripts.Types.UIScreen PlayInScreens;
    [Range(0, 1f)] public float Volume = 1.0f;
    public TriggerSoundOn Trigger;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Trigger != TriggerSoundOn.OnClick)
            return;

        Play();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Trigger != TriggerSoundOn.OnDown)
            return;

        Play();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (Trigger != TriggerSoundOn.OnRelease)
            return;

        Play();
    }

    private void Awake()
    {
        _audioService = Singleton<Evolution.ServiceContainer>.Instance.GetService<IAudioService>();
        if (_audioService == null)
        {
            Debug.LogError("Unable to get audio service. Was it initialized correctly?");
            // Without the service Play could not work, so the component removes itself, and the
            // screen subscription below is never made.
            Destroy(this);
            return;
        }

        // Subscribed before the OnAwake check so that stopping on screen change works for every
        // trigger type.
        ScreenManager.Instance.current.PropertyChanged += OnScreenChanged;

        if (Trigger != TriggerSoundOn.OnAwake)
            return;

        Play();
    }

    private void OnScreenChanged(Assets.Scripts.Types.UIScreen newScreen)
    {
        // PlayInScreens is a flag set: switching to a screen whose flag is set keeps the clip
        // playing, while any other screen stops it.
        if (!Evolution.Common.EnumX.HasFlag(PlayInScreens, newScreen))
        {
            if(_audioSource != null && _audioSource.isPlaying)
                Stop();
        }
    }

    private void Start()
    {
        if (Trigger != TriggerSoundOn.OnStart)
            return;

        Play();
    }

    private void OnEnable()
    {
        if (Trigger != TriggerSoundOn.OnEnable)
            return;

        Play();
    }

    private void OnDisable()
    {
        if (Trigger != TriggerSoundOn.OnDisable)
            return;

        Play();
    }

    public void Play()
    {
        // Each call replaces the stored source, so earlier instances can no longer be paused or
        // stopped through this component.
        _audioSource = _audioService.PlayMusic(Clip, Volume, Loop, Pitch);
    }

    public void Resume()
    {
        if (_audioSource != null)
            _audioSource.UnPause();
    }

    public void Stop()
    {
        if (_audioSource != null)
            _audioSource.Stop();
    }

    public void Pause()
    {
        if (_audioSource != null)
            _audioSource.Pause();
    }

    private void OnDestroy()
    {
        if (ScreenManager.Instance == null)
            return;

        ScreenManager.Instance.current.PropertyChanged -= OnScreenChanged;
    }
}
