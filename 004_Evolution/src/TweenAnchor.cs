/*
 * Tweens both anchors of a RectTransform between two Anchor values, each holding a Min and a Max.
 * The easing from TweenAnimation is applied to both anchors. The context-menu methods fetch the
 * RectTransform lazily and copy the current anchors into From or To.
 */
using Evolution.UI.Tweening;
using UnityEngine;


[RequireComponent(typeof(RectTransform))]
public class TweenAnchor : TweenBase<Anchor>
{

    private RectTransform _rect;

    protected override void Awake()
    {
        base.Awake();
        _rect = GetComponent<RectTransform>();
    }

    public override void SampleTo(float value)
    {
        // For example, From.Min (0,0), To.Min (0,1) and an eased 0.5 give anchorMin (0,0.5).
        var min = Vector2.Lerp(From.Min, To.Min, TweenAnimation.Evaluate(value));
        var max = Vector2.Lerp(From.Max, To.Max, TweenAnimation.Evaluate(value));

        _rect.anchorMin = min;
        _rect.anchorMax = max;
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
        // Fields of the existing From object are overwritten, so From must not be null.
        From.Min = _rect.anchorMin;
        From.Max = _rect.anchorMax;
    }

    [ContextMenu("Set Current as 'To Value'")]
    public override void SetToToCurrentValue()
    {
        if (_rect == null)
            _rect = GetComponent<RectTransform>();
        To.Min = _rect.anchorMin;
        To.Max = _rect.anchorMax;
    }
}


/// <summary>
/// Serializable so From and To can be edited in the inspector. Because it is a class, From and To
/// are references.
/// </summary>
[System.Serializable]
public class Anchor
{
    public Vector2 Min;
    public Vector2 Max;
}
