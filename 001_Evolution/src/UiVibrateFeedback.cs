/*
 * Calls Vibrate when the event chosen in TriggerOn fires, reusing the TriggerSoundOn values shared
 * with UiPlaySound. The event can be a pointer click, press or release, or the Awake, Start,
 * OnDisable or OnDestroy lifecycle step.
 */
using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;


namespace Evolution
{
    public class UiVibrateFeedback : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler
    {
        /// <summary>
        /// Exactly one event triggers feedback; the default is a completed click.
        /// </summary>
        public TriggerSoundOn TriggerOn = TriggerSoundOn.OnClick;


        /// <summary>
        /// Unity's event system raises a click only after a press and a release on the same object.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (TriggerOn == TriggerSoundOn.OnClick)
                Vibrate();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (TriggerOn == TriggerSoundOn.OnDown)
                Vibrate();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (TriggerOn == TriggerSoundOn.OnRelease)
                Vibrate();
        }

        void Awake()
        {
            if (TriggerOn == TriggerSoundOn.OnAwake)
                Vibrate();
        }


        void Start()
        {
            if (TriggerOn == TriggerSoundOn.OnStart)
                Vibrate();
        }

        void OnDisable()
        {
            if (TriggerOn == TriggerSoundOn.OnDisable)
                Vibrate();
        }

        void OnDestroy()
        {
            if (TriggerOn == TriggerSoundOn.OnDestroy)
                Vibrate();
        }


        void Vibrate()
        {
        }
    }
}
