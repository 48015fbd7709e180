/*
 * Draws one opponent dot on the radar. Setting Model copies distance and coordinates and makes the
 * dot visible. SetPosition sets a polar target, and Update eases the dot towards it each frame
 * while fading alpha towards 1 or 0. Hiding keeps the object active: the dot spirals into the
 * centre and fades out. Blink runs a glow animation as a Task, one at a time, and OnDestroy kills
 * it.
 */
using System.Collections;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using UnityEngine;
using UnityEngine.UI;

public class RadarItemView : MonoBehaviour, IRadarItem, IViewModel<RadarOpponent>
{
    public AnimationCurve BlinkAnimation;
    public float BlinkDuration;
    public bool IsVisible { get; private set; }
    public float SpiralAngle;
    public float SpiralDistance;
    public float Radius { get; private set; }
    public float Latitude { get; private set; }
    public float Longitude { get; private set; }
    public Image SelectedIcon;
    public Image CenterIcon;
    public Image Glow;
    private RectTransform _transform;
    public RectTransform RectTransform { get { return _transform; } }
    public float SmoothTime = 3f;

    private RadarOpponent _model;
    private Vector2 _targetPosition;
    private float _radius;
    private float _angle;
    private Vector2 _curVelocity;
    private CanvasGroup _canvasGroup;
    private Task _blink;

    public RadarOpponent Model
    {
        get { return _model; }
        set
        {
            _model = value;
            // Radius only holds the model distance; the drawn position comes from SetPosition.
            Radius = _model.Distance;
            Latitude = _model.Latitude;
            Longitude = _model.Longitude;

            IsVisible = true;
        }
    }

    private void Awake()
    {
        _transform = GetComponent<RectTransform>();
        _canvasGroup = GetComponent<CanvasGroup>();
        SelectedIcon.enabled = false;
    }

    /// <summary>
    /// Only the flag changes; Update then spirals and fades the dot while the game object stays
    /// active.
    /// </summary>
    public void Hide()
    {
        IsVisible = false;
    }

    public void Show()
    {
        IsVisible = true;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// The angle is in degrees and is stored with the radius for the hide spiral. doInstantly snaps
    /// to the target; otherwise Update eases towards it.
    /// </summary>
    public void SetPosition(float radius, float angle, bool doInstantly)
    {
        _radius = radius;
        _angle = angle;

        _targetPosition = MathExt.PolarToCartesian(radius, Mathf.Deg2Rad * angle);

        if (doInstantly)
        {
            _transform.localPosition = _targetPosition;
        }
    }

    /// <summary>
    /// Each frame, alpha moves deltaTime × 5 of the remaining way, so it approaches its target
    /// without reaching it exactly. SmoothDamp settles over about SmoothTime seconds (3 by default)
    /// and carries its velocity in _curVelocity between frames.
    /// </summary>
    private void Update()
    {
        if (!IsVisible)
        {
            // "Suck into the middle" animation
            SpiralAngle += Time.deltaTime * 5;
            // The angle grows every frame and is taken from the radius, which stops at the centre.
            _radius = Mathf.Max(0f, _radius - (SpiralAngle + SpiralDistance * _angle));

            // The reduced radius stays in _radius, so the spiral continues from it on the next
            // frame.
            _targetPosition = MathExt.PolarToCartesian(_radius, Mathf.Deg2Rad * _angle);
        }

        // Fade in/out
        _canvasGroup.alpha = Mathf.Lerp(_canvasGroup.alpha, IsVisible ? 1 : 0, Time.deltaTime * 5);

        // Lerp towards target position
        _transform.localPosition = Vector2.SmoothDamp(_transform.localPosition, _targetPosition, ref _curVelocity, SmoothTime);
    }

    public void Blink()
    {
        // && binds before ||, so this returns when a blink is still running or when the dot is
        // hidden.
        if (_blink != null && _blink.IsRunning || !IsVisible)
            return;

        _blink = Task.Create(BlinkTask());
    }

    public void SetAsSelected(bool value)
    {
        SelectedIcon.enabled = value;
    }

    /// <summary>
    /// Keeps the glow's starting colour and changes only its alpha, taken from BlinkAnimation,
    /// until BlinkDuration seconds have passed.
    /// </summary>
    private IEnumerator BlinkTask()
    {
        float time = 0;
        Color glowColor = Glow.color;

        while (time < BlinkDuration)
        {
            time += Time.deltaTime;
            float alpha = BlinkAnimation.Evaluate(Mathf.Lerp(0, BlinkDuration, time));
            Glow.color = new Color(glowColor.r, glowColor.g, glowColor.b, alpha);
            yield return null;
        }
    }

    private void OnDestroy()
    {
        if (_blink != null && _blink.IsRunning)
        {
            _blink.Kill();
        }
    }
}
