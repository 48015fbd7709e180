/*
 * Sets a UI Graphic's color between From and To for a sample value from 0 to 1. Awake caches the
 * Graphic after the base setup. The context-menu methods fetch it again when the cache is null, so
 * they also work from the editor before Awake has run.
 */
using UnityEngine;

namespace Evolution.UI.Tweening
{
    using UnityEngine.UI;

    [RequireComponent(typeof(Graphic))]
    public class TweenColor : TweenBase<Color>
    {
        private Graphic _graphic;

        protected override void Awake()
        {
            base.Awake();
            _graphic = GetComponent<Graphic>();
        }

        /// <summary>
        /// Color.Lerp uses the raw value with no curve applied and clamps it to [0,1]. For example,
        /// From red (1,0,0,1), To blue (0,0,1,1) and value 0.5 give (0.5,0,0.5,1).
        /// </summary>
        public override void SampleTo(float value)
        {
            _graphic.color = Color.Lerp(From, To, value);
        }

        [ContextMenu("Set To 'From Value'")]
        public override void SetToFromValue()
        {
            if (_graphic == null)
                _graphic = GetComponent<Graphic>();
            SampleTo(0);
        }

        [ContextMenu("Set To 'To Value'")]
        public override void SetToToValue()
        {
            if (_graphic == null)
                _graphic = GetComponent<Graphic>();
            SampleTo(1);
        }

        [ContextMenu("Set Current as 'From Value'")]
        public override void SetFromToCurrentValue()
        {
            if (_graphic == null)
                _graphic = GetComponent<Graphic>();
            From = _graphic.color;
        }

        [ContextMenu("Set Current as 'To Value'")]
        public override void SetToToCurrentValue()
        {
            if (_graphic == null)
                _graphic = GetComponent<Graphic>();
            To = _graphic.color;
        }

    }
}
