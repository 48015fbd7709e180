/*
 * Opens and closes a UI panel in one of several Transition styles. A panel can change at once,
 * through Animator "Open" and "Close" triggers watched by coroutines until the target state is
 * reached, by sliding with a TweenRectPosition added at call time, or by fading the CanvasGroup
 * alpha. OpenPanel and ClosePanel pick the style, and closing ends by destroying or deactivating
 * the GameObject. The Animator and CanvasGroup are looked up on first use and cached. The fades
 * switch the Animator off while they write alpha, so it cannot overwrite the value, then switch it
 * back on.
 */
using System;
using System.Collections;
using Evolution.UI;
using Evolution.UI.Tweening;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class UITransitionController : MonoBehaviour, ITransition
{
    /// <summary>
    /// State names are matched with IsName on layer 0, and trigger names go to SetTrigger. Open
    /// uses the same string for both.
    /// </summary>
    private const string ClosedStateName = "Closed";
    private const string CloseTriggerName = "Close";
    private const string OpenStateName = "Open";
    private const string OpenTriggerName = "Open";

    private Animator _animator;
    private CanvasGroup _cgroup;

    private Animator Anim
    {
        get { return _animator ?? (_animator = GetComponent<Animator>()); }
    }

    private CanvasGroup CanvasGroup
    {
        get { return _cgroup ?? (_cgroup = GetComponent<CanvasGroup>()); }
    }

    /// <summary>
    /// Each call adds a new TweenRectPosition component lasting 0.5 seconds with an ease-in-out
    /// curve. Slides move by the panel's width: with width 800, SlideLeft goes from (-800, 0) to
    /// (0, 0) and RSlideLeft from (0, 0) to (-800, 0). Styles that are not slides get a tween with
    /// From and To left unset, and an unknown value throws.
    /// </summary>
    public TweenRectPosition GetTweenRectPosition(Transition t)
    {
        var duration = 0.5f;
        var tween = gameObject.AddComponent<TweenRectPosition>();
        tween.Direction = TweenDirection.From;
        tween.Duration = duration;
        var animationCurve = AnimationCurve.EaseInOut(0f, 0f, duration, 1f);
        tween.TweenAnimation = animationCurve;
        var xSize = GetComponent<RectTransform>().rect.width;
        switch (t)
        {
            case Transition.Instant:
                break;
            case Transition.AnimationController:
                break;
            case Transition.SlideLeft:
                tween.From = new Vector2(-xSize, 0);
                tween.To = new Vector2(0, 0);
                break;
            case Transition.SlideRight:
                tween.From = new Vector2(xSize, 0);
                tween.To = new Vector2(0, 0);
                break;
            case Transition.RSlideLeft:
                tween.To = new Vector2(-xSize, 0);
                tween.From = new Vector2(0, 0);
                break;
            case Transition.RSlideRight:
                tween.From = new Vector2(0, 0);
                tween.To = new Vector2(xSize, 0);
                break;
            case Transition.Fade:
                break;
            case Transition.FadeRev:
                break;
            default:
                throw new ArgumentOutOfRangeException("t", t, null);
        }

        return tween;
    }

    /// <summary>
    /// Anchor-based variant of the slide. SlideLeft grows the anchors from a zero-width strip at
    /// the left edge to the full 0..1 width, and SlideRight grows from the right edge. The R cases
    /// shrink the full width back to the left or right edge.
    /// </summary>
    public TweenAnchor GetTweenAnchor(Transition t)
    {
        var tween = gameObject.AddComponent<TweenAnchor>();
        tween.Direction = TweenDirection.From;
        tween.Duration = 0.5f;
        tween.TweenAnimation = AnimationCurve.EaseInOut(0f,0f, .3f, 1f);;
        switch (t)
        {
            case Transition.Instant:
                break;
            case Transition.AnimationController:
                break;
            case Transition.SlideLeft:
                tween.From = new Anchor { Max = new Vector2(0f, 1f), Min = new Vector2(0, 0) };
                tween.To = new Anchor { Max = new Vector2(1f, 1f), Min = new Vector2(0, 0) };
                break;
            case Transition.SlideRight:
                tween.From = new Anchor { Max = new Vector2(1f, 1f), Min = new Vector2(1f, 0) };
                tween.To = new Anchor { Max = new Vector2(1f, 1f), Min = new Vector2(0f, 0) };
                break;
            case Transition.RSlideLeft:
                tween.From = new Anchor { Max = new Vector2(1f, 1f), Min = new Vector2(0, 0) };
                tween.To = new Anchor { Max = new Vector2(0, 1f), Min = new Vector2(0, 0) };
                break;
            case Transition.RSlideRight:
                tween.From = new Anchor { Max = new Vector2(1f, 1f), Min = new Vector2(0, 0) };
                tween.To = new Anchor { Max = new Vector2(1f, 1f), Min = new Vector2(1f, 0) };
                break;
            case Transition.Fade:
                break;
            case Transition.FadeRev:
                break;
            default:
                throw new ArgumentOutOfRangeException("t", t, null);
        }

        return tween;
    }

    /// <summary>
    /// Waits until the Open state has played through (normalizedTime past .999) and no
    /// transition is under way, then reports. normalizedTime keeps growing on a looping state, so
    /// the loop ends on either kind of state.
    /// </summary>
    private IEnumerator OpenPanelDelayed(Action onOpened)
    {
        Anim.SetTrigger(OpenTriggerName);
        bool openStateReached = false;
        while (!openStateReached)
        {
            // Current state info is read only outside transitions, because during a blend it
            // reports the state being left.
            if (!Anim.IsInTransition(0))
            {
                var state = Anim.GetCurrentAnimatorStateInfo(0);
                openStateReached = state.IsName(OpenStateName) && state.normalizedTime > .999f;
            }
            // The check runs once per frame, so onOpened runs at least one frame after the
            // trigger.
            yield return null;
        }
        if (onOpened != null)
        {
            onOpened();
        }
    }

    private IEnumerator DisablePanelDelayed(bool destroy, Action onClosed)
    {
        // SetTrigger needs an initialized Animator, as on a just-activated object, so the
        // coroutine waits for it first.
        while (!Anim.isInitialized)
        {
            yield return null;
        }

        Anim.SetTrigger(CloseTriggerName);
        bool closedStateReached = false;
        while (!closedStateReached)
        {
            if (!Anim.IsInTransition(0))
            {
                // Unlike opening, closing ends as soon as Closed is the current state, without
                // waiting for it to play through.
                closedStateReached = Anim.GetCurrentAnimatorStateInfo(0).IsName(ClosedStateName);
            }
            yield return new WaitForEndOfFrame();
        }
        // Rebind returns the Animator to its initial state, so the panel starts from its defaults
        // when shown again.
        Anim.Rebind();
        // On this path the panel is hidden or destroyed before onClosed runs, whereas the tween
        // and instant paths call onClosed first.
        if (destroy)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
        if (onClosed != null)
        {
            onClosed();
        }
    }

    /// <summary>
    /// Waits the tween length in scaled time. onClosed has no null check here, so callers must pass
    /// one.
    /// </summary>
    private IEnumerator TweenAndClose(bool destroy, Action onClosed, float time)
    {
        yield return new WaitForSeconds(time);
        onClosed();
        if (destroy)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
    private IEnumerator TweenAndOpen(Action onOpened, float time)
    {
        yield return new WaitForSeconds(time);
        if (onOpened != null)
        {
            onOpened();
        }
        
    }
    /// <summary>
    /// Starting a coroutine needs an active GameObject, so only Instant works on an inactive panel.
    /// </summary>
    public void ClosePanel(bool destroy, Action onClosed, Transition transition = Transition.Instant, float duration = 1f)
    {
        switch (transition)
        {
            case Transition.Instant:
                // onClosed runs before the panel goes and must not be null on this path.
                onClosed();
                if (destroy)
                {
                    Destroy(gameObject);
                }
                else
                {
                    gameObject.SetActive(false);
                }
                break;
            case Transition.AnimationController:
                StartCoroutine(DisablePanelDelayed(destroy, onClosed));
                break;
            case Transition.SlideLeft:
            case Transition.SlideRight:
            case Transition.RSlideLeft:
            case Transition.RSlideRight:
                var tween = GetTweenRectPosition(transition);
                tween.Play();
                StartCoroutine(TweenAndClose(destroy, onClosed, tween.Duration));
                break;
            // Fade is refused for closing: it logs an error, never calls onClosed and leaves the
            // panel as it is.
            case Transition.Fade:
                Debug.LogError("Dont use in animatinos to close panels");
                break;
            // FadeRev fades alpha to 0, then hides or destroys the panel after onClosed.
            case Transition.FadeRev:
                // This fade always takes 3 seconds.
                StartCoroutine(FadeOut(3f, () =>
                {
                    if (onClosed != null)
                    {
                        onClosed();
                    }
                    if (destroy)
                    {
                        Destroy(gameObject);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }));
                break;
            default:
                throw new ArgumentOutOfRangeException("transition", transition, null);
        }
    }

    /// <summary>
    /// Alpha follows an ease-in-out curve from 1 at the start to 0 at duration. With 3 seconds, it
    /// is 0.5 at 1.5 seconds.
    /// </summary>
    private IEnumerator FadeOut(float duration, Action callback)
    {
        Anim.enabled = false;
        
        var starTime = Time.time;
        var curve = AnimationCurve.EaseInOut(0, 1f, duration, 0);
        while (Time.time - starTime < duration)
        {
            CanvasGroup.alpha = curve.Evaluate(Time.time - starTime);
            yield return null;
        }
        // The last frame can stop short of the end, so alpha is set to its final value afterwards.
        CanvasGroup.alpha = 0f;
        if (callback != null)
        {
            callback();
        }
        Anim.enabled = true;
    }

    private IEnumerator FadeIn(float duration, Action callback)
    {
        Anim.enabled = false;
        var starTime = Time.time;
        while (Time.time - starTime < duration)
        {
            // The ramp is linear: with a duration of 1, alpha is 0.25 after 0.25 seconds.
            CanvasGroup.alpha = Mathf.InverseLerp(0f, duration, Time.time - starTime);
            yield return null;
        }
        CanvasGroup.alpha = 1f;
        if (callback != null)
        {
            callback();
        }
        Anim.enabled = true;
    }

    public void OpenPanel(Action onOpened = null, Transition transition = Transition.Instant, float duration = 1f)
    {
        switch (transition)
        {
            case Transition.Instant:
                if (onOpened != null)
                {
                    onOpened();
                }
                break;
            case Transition.AnimationController:
                Anim.SetTrigger(OpenTriggerName);
                StartCoroutine(OpenPanelDelayed(onOpened));
                break;
            case Transition.SlideLeft:
            case Transition.SlideRight:
            case Transition.RSlideLeft:
            case Transition.RSlideRight:
                var tween = GetTweenRectPosition(transition);
                tween.Play();
                StartCoroutine(TweenAndOpen(onOpened, tween.Duration));
                break;
            // Fade-in always lasts 1 second.
            case Transition.Fade:
                Anim.enabled = false;
                StartCoroutine(FadeIn(1f, onOpened));
                break;
            // FadeRev has no open case, so it lands here and throws.
            default:
                throw new ArgumentOutOfRangeException("transition", transition, null);
        }
    }
}
