/*
 * Turns vertical dragging at the top of a scroll view into a pull gesture. While the content is
 * scrolled fully to the top, drag moves the Center rect's anchors. Ending the drag past threshold
 * fires onThresholdExceeded. Center snaps back to the top edge when the drag ends, or whenever the
 * content is not at the top.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIRefreshDrag : MonoBehaviour, IDragHandler, IEndDragHandler
{
    private float _normalizedPosY;
    public RectTransform Center;
    public UnityEvent onThresholdExceeded;
    public ScrollRect scrollRect;
    public float Speed = 0.5f;
    [Range(0f, 1f)]
    public float threshold = 0.75f;

    public float NormalizedLength { get; private set; }

    public void OnDrag(PointerEventData eventData)
    {
        if(scrollRect.verticalNormalizedPosition < 1f)
        {
            Center.anchorMin = new Vector2(0f, 1f);
            Center.anchorMax = new Vector2(1f, 1f);
            _normalizedPosY = 0f;
            return;
        }

        var delta = eventData.delta.y;

        // Delta becomes a fraction of screen height times Speed. Example: dragging 200 px down on
        // an 800 px screen at Speed 0.5 lowers both anchors by 0.125.
        Center.anchorMin = new Vector2(Center.anchorMin.x, Mathf.Clamp01(Center.anchorMin.y + (delta / Screen.height)*Speed));
        Center.anchorMax = new Vector2(Center.anchorMax.x, Mathf.Clamp01(Center.anchorMax.y + (delta / Screen.height)*Speed));
        _normalizedPosY = 1f - Center.anchorMin.y;

        // Example with threshold 0.75: anchor min 0.375 gives 0.5, anchor min 0 gives 1, and
        // anchor min 0.75 or above gives 0.
        NormalizedLength = 1f - Mathf.InverseLerp(0f, threshold, Center.anchorMin.y);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Fires once anchor min has dropped below 1 - threshold, for example below 0.25 when
        // threshold is 0.75.
        if (_normalizedPosY > threshold && onThresholdExceeded != null)
        {
            onThresholdExceeded.Invoke();
        }
        Center.anchorMin = new Vector2(0f, 1f);
        Center.anchorMax = new Vector2(1f, 1f);
        _normalizedPosY = 0f;
    }
}
