/*
 * Fades a CanvasGroup's alpha between From and To. The value is shaped by TweenAnimation. The
 * group is cached in Awake and fetched lazily by the context-menu methods.
 */
using Evolution.UI.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class TweenCanvasGroup : TweenBase<float>
{

    private CanvasGroup _group;

    protected override void Awake()
    {
        base.Awake();
        _group = GetComponent<CanvasGroup>();
    }


    public override void SampleTo(float value)
    {
        // Mathf.Lerp clamps the eased value to [0,1]. For example, From 0, To 1 and an eased 0.25
        // give alpha 0.25.
        _group.alpha = Mathf.Lerp(From, To, TweenAnimation.Evaluate(value));
    }

    [ContextMenu("Set To 'From Value'")]
    public override void SetToFromValue()
    {
        if (_group == null)
            _group = GetComponent<CanvasGroup>();
        SampleTo(0);
    }

    [ContextMenu("Set To 'To Value'")]
    public override void SetToToValue()
    {
        if (_group == null)
            _group = GetComponent<CanvasGroup>();
        SampleTo(1);
    }

    [ContextMenu("Set Current as 'From Value'")]
    public override void SetFromToCurrentValue()
    {
        if (_group == null)
            _group = GetComponent<CanvasGroup>();
        // Records the current alpha as the starting value.
        From = _group.alpha;
    }

    [ContextMenu("Set Current as 'To Value'")]
    public override void SetToToCurrentValue()
    {
        if (_group == null)
            _group = GetComponent<CanvasGroup>();
        To = _group.alpha;
    }
}
