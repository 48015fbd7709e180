/*
 * Plays a sound effect through the shared audio service at one moment chosen by StartTrigger: a
 * lifecycle callback, or a pointer click, press or release. Each callback returns unless
 * StartTrigger names it, then calls Play. Play asks the service to play the clip and keeps the
 * returned AudioSource, which Stop, Pause and Resume act on. If Awake finds no service, the
 * component removes itself.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIPlaySound : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler 
{
    public AudioClip AudioClip;
    [Range(0f, 1f)]
    public float Volume = 1f;
    [Range(0f, 2f)]
    public float Pitch = 1f;

    public TriggerSoundOn StartTrigger = TriggerSoundOn.OnClick;

    private IAudioService _audioService;
    private AudioSource _audio;

    void Awake()
    {
        _audioService = ServiceLocator<ServiceContainer>.Instance.GetService<IAudioService>();
        // Destroy is deferred until the end of the frame, so callbacks such as OnEnable can still
        // reach Play. Its null check on the service covers that case.
        if (_audioService == null)
        {
            Debug.LogError("Could not find audio service! Removing component!");
            Destroy(this);
            return;
        }

        if(StartTrigger != TriggerSoundOn.OnAwake)
            return;
        Play();
    }
    
	// Use this for initialization
	void Start () 
    {
        if (StartTrigger != TriggerSoundOn.OnStart)
            return;
        Play();
	}
	void OnEnable()
    {
        if (StartTrigger != TriggerSoundOn.OnEnable)
            return;
        Play();
    }
	void OnDisable()
    {
        if (StartTrigger != TriggerSoundOn.OnDisable)
            return;
        Play();
    }
	
	public void Play () 
	{
        // Each Play overwrites _audio, so Stop, Pause and Resume act only on the most recent
        // sound.
        if (_audioService != null)
            _audio = _audioService.PlayEffect(AudioClip, Volume, Pitch);
	}

    public void Stop()
    {
        if (_audio != null)
        {
            _audio.Stop();
        }
    }

    public void Pause()
    {
        if(_audio != null)
        {
            _audio.Pause();
        }
    }

    public void Resume()
    {
        if (_audio != null)
        {
            _audio.UnPause();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (StartTrigger != TriggerSoundOn.OnClick)
            return;
        Play();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (StartTrigger != TriggerSoundOn.OnRelease)
            return;
        Play();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (StartTrigger != TriggerSoundOn.OnDown)
            return;
        Play();
    }
    void OnDestroy()
    {
        if (StartTrigger != TriggerSoundOn.OnDestroy)
            return;
        Play();
    }
}
