// Stand-in for NGUI's tweens: UITweener runs its factor over frames (in Update) to the end of its direction, TweenScale applies it to the scale.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float tweenFactor { get; private set; }
    bool _forward = true;

    public void Sample(float factor, bool isFinished)
    {
        tweenFactor = Mathf.Clamp01(factor);
        OnUpdate(tweenFactor, isFinished);
        if (isFinished) enabled = false;
    }

    public void ResetToBeginning() => Sample(_forward ? 0f : 1f, false);
    public void PlayForward() => Play(true);
    public void PlayReverse() => Play(false);

    public void Play(bool forward)
    {
        _forward = forward;
        enabled = true;
    }

    /// <summary>
    /// Steps linearly, once, toward the end. NGUI's tweener also applies its animation curve, delay
    /// and loop or ping-pong styles, which this stub lacks.
    /// </summary>
    protected void Update()
    {
        float end = _forward ? 1f : 0f;
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        float next = _forward ? Mathf.Min(tweenFactor + step, 1f) : Mathf.Max(tweenFactor - step, 0f);
        Sample(next, next == end);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished) => transform.localScale = from + (to - from) * factor;
}
