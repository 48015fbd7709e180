/*
 * Base for tweens that move a progress value between 0 and 1 over Duration seconds and pass it to
 * SampleTo, which subclasses implement. Play, PlayForwards and PlayBackwards only set the
 * direction. Update advances or rewinds progress each frame, clamps it, samples it, and calls
 * OnTweenComplete with the direction on the frame an end is reached. TweenBase<T> adds From and To
 * endpoints for subclasses.
 */
using System;
using UnityEngine;

namespace Evolution.UI.Tweening
{
    public abstract class TweenBase : MonoBehaviour
    {
        public AnimationCurve TweenAnimation;
        public float Duration;
        public TweenDirection Direction;
        public TweenCompleted OnTweenComplete;

        public bool IsPlayForwards
        {
            get { return _isPlayingForwards; }
        }

        private bool _isPlayingForwards;
        private float _progress;

        public abstract void SampleTo(float value);

        [ContextMenu("Set To 'From Value'")]
        public abstract void SetToFromValue();

        [ContextMenu("Set To 'To Value'")]
        public abstract void SetToToValue();

        [ContextMenu("Set Current as 'From Value'")]
        public abstract void SetFromToCurrentValue();

        [ContextMenu("Set Current as 'To Value'")]
        public abstract void SetToToCurrentValue();

        protected virtual void Awake()
        {
            // Progress starts at 0 and the direction is backwards, so Update does nothing until a
            // play call.
            _isPlayingForwards = false;
        }

        [ContextMenu("Play")]
        public void Play()
        {
            switch (Direction)
            {
                case TweenDirection.Forwards:
                    _isPlayingForwards = true;
                    break;
                case TweenDirection.Backwards:
                    _isPlayingForwards = false;
                    break;
                case TweenDirection.Toggle:
                    // Toggle reverses mid-tween as well, continuing from the current progress.
                    _isPlayingForwards = !_isPlayingForwards;
                    break;
                default:
                    // Any value outside the three cases throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void PlayForwards()
        {
            _isPlayingForwards = true;
        }

        public void PlayBackwards()
        {
            _isPlayingForwards = false;
        }

        protected virtual void Update()
        {
            // Example: Duration 0.5 with deltaTime 0.02 gives a step of 0.04, about 25 frames end
            // to end. A Duration of 0 gives an infinite step, which the clamp turns into a jump to
            // the end.
            float step = Time.deltaTime/(Duration/1.0f);

            if (_isPlayingForwards && _progress < 1.0f)
            {
                _progress += step;
                _progress = Mathf.Min(_progress, 1.0f);
                SampleTo(_progress);

                // Fires only once per end, because the condition above stops updates when progress
                // reaches 1.
                if (_progress >= 1.0f && OnTweenComplete != null) OnTweenComplete.Invoke(_isPlayingForwards);
            }
            else if (!_isPlayingForwards && _progress > 0.0f)
            {
                _progress -= step;
                _progress = Mathf.Max(_progress, 0.0f);
                SampleTo(_progress);

                if (_progress <= 0.0f && OnTweenComplete != null) OnTweenComplete.Invoke(_isPlayingForwards);
            }
        }

        public void SetToBeginning()
        {
            // Sampling 0 and setting backwards leaves Update idle at the start, with no completion
            // call.
            _progress = 0.0f;
            SampleTo(_progress);
            _isPlayingForwards = false;
        }
    }

    public abstract class TweenBase<T> : TweenBase
    {
        public T From;
        public T To;
    }
}
