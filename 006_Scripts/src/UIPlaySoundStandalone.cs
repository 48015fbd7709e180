/*
 * Plays a clip on the object's own AudioSource at one moment chosen by TriggerOn: a lifecycle
 * callback, or a pointer click, press or release. Play multiplies Volume by the audio service's
 * master and effects volumes and sends a one-shot on the local source. Stop, Pause and Resume act
 * on that local source. OnDisable and OnDestroy hand the clip to the service's shared effect
 * playback instead. Awake caches the source and the service, and every later call uses both.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AudioSource)), ]
public class UIPlaySoundStandalone : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    private IAudioService _audioService;
    private AudioSource _audioSource;

    public AudioClip Clip;
    public bool Loop;
    [Range(0f, 1f)]
    public float Pitch = 1f;
    public TriggerSoundOn TriggerOn = TriggerSoundOn.OnClick;
    [Range(0f, 1f)]
    public float Volume = 1f;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (TriggerOn != TriggerSoundOn.OnClick)
            return;
        Play();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (TriggerOn != TriggerSoundOn.OnDown)
            return;
        Play();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (TriggerOn != TriggerSoundOn.OnRelease)
            return;
        Play();
    }

    void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
        // Nothing checks the service for null, so Play and the disable and destroy paths need it
        // to be registered.
        _audioService = ServiceLocator<ServiceContainer>.Instance.GetService<IAudioService>();

        if (TriggerOn != TriggerSoundOn.OnAwake)
            return;
        Play();
    }

    public void Play()
    {
        // Example: master 0.8, effects 0.5 and Volume 1 give a one-shot at 0.4.
        var volume = _audioService.MasterVolume*_audioService.EffectsVolume*Volume;
        _audioSource.clip = Clip;
        _audioSource.loop = Loop;
        _audioSource.pitch = Pitch;
        _audioSource.PlayOneShot(Clip, volume);
    }

    public void Stop()
    {
        _audioSource.Stop();
    }

    public void Pause()
    {
        _audioSource.Pause();
    }

    public void Resume()
    {
        _audioSource.UnPause();
    }

    void OnDisable()
    {
        if (TriggerOn != TriggerSoundOn.OnDisable)
            return;
        // The own source is disabled with the object and would refuse the one-shot, so the shared
        // effects source plays it.
        _audioService.PlayEffect(Clip, Volume, Pitch);
    }

    void OnEnable()
    {
        if (TriggerOn != TriggerSoundOn.OnEnable)
            return;
        Play();
    }

    // Use this for initialization
    void Start()
    {
        if (TriggerOn != TriggerSoundOn.OnStart)
            return;
        Play();
    }

    void OnDestroy()
    {
        if (TriggerOn != TriggerSoundOn.OnDestroy)
            return;
        // The own source is destroyed with the object and would cut the sound off.
        _audioService.PlayEffect(Clip, Volume, Pitch);
    }
}
