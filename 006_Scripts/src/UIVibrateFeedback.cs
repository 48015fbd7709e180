/*
 * Runs Vibrate at one chosen moment. TriggerOn picks a pointer click, press or release, or the
 * component's Awake, Start, disable or destroy.
 */
using Evolution;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIVibrateFeedback : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public TriggerSoundOn TriggerOn = TriggerSoundOn.OnClick;

    /// <summary>
    /// Unity sends a click only when press and release land on the same object, so OnClick can miss
    /// where OnRelease fires.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (TriggerOn == TriggerSoundOn.OnClick)
        {
            Vibrate();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (TriggerOn == TriggerSoundOn.OnDown)
        {
            Vibrate();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (TriggerOn == TriggerSoundOn.OnRelease)
        {
            Vibrate();
        }
    }

    /// <summary>
    /// Awake runs before Start, and each runs once per component, so these two modes fire a single
    /// time.
    /// </summary>
    private void Awake()
    {
        if (TriggerOn == TriggerSoundOn.OnAwake)
        {
            Vibrate();
        }
    }

    private void Start()
    {
        if (TriggerOn == TriggerSoundOn.OnStart)
        {
            Vibrate();
        }
    }

    /// <summary>
    /// OnDisable also runs just before OnDestroy when an active object is destroyed.
    /// </summary>
    private void OnDisable()
    {
        if (TriggerOn == TriggerSoundOn.OnDisable)
        {
            Vibrate();
        }
    }

    private void OnDestroy()
    {
        if (TriggerOn == TriggerSoundOn.OnDestroy)
        {
            Vibrate();
        }
    }

    private void Vibrate()
    {
    }
}
