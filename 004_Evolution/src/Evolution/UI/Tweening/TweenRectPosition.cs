/*
 * Moves a RectTransform's anchoredPosition between From and To. Each sample value is first shaped
 * by TweenAnimation. Awake caches the RectTransform after the base setup. The context-menu methods
 * fetch it lazily, so From and To can be set up in the editor by posing the element and capturing
 * its position.
 */
using UnityEngine;

namespace Evolution.UI.Tweening
{
    using UnityEngine.UI;


    [RequireComponent(typeof(RectTransform))]
    public class TweenRectPosition : TweenBase<Vector2>
    {
        private RectTransform _rect;

        protected override void Awake()
        {
            base.Awake();
            _rect = GetComponent<RectTransform>();
        }

        public override void SampleTo(float value)
        {
            // Vector2.Lerp clamps the eased value to [0,1]. For example, From (0,0), To (100,0)
            // and an eased 0.25 give (25,0).
            _rect.anchoredPosition = Vector2.Lerp(From, To, TweenAnimation.Evaluate(value));
        }

        [ContextMenu("Set To 'From Value'")]
        public override void SetToFromValue()
        {
            if (_rect == null)
                _rect = GetComponent<RectTransform>();
            SampleTo(0);
        }

        [ContextMenu("Set To 'To Value'")]
        public override void SetToToValue()
        {
            if (_rect == null)
                _rect = GetComponent<RectTransform>();
            SampleTo(1);
        }

        [ContextMenu("Set Current as 'From Value'")]
        public override void SetFromToCurrentValue()
        {
            if (_rect == null)
                _rect = GetComponent<RectTransform>();
            // Captures the position as it is now, so it can be tweened back to later.
            From = _rect.anchoredPosition;
        }

        [ContextMenu("Set Current as 'To Value'")]
        public override void SetToToCurrentValue()
        {
            if (_rect == null)
                _rect = GetComponent<RectTransform>();
            To = _rect.anchoredPosition;
        }
    }
}
