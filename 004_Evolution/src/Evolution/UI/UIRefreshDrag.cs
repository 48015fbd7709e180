/*
 * Handles pull-to-refresh on a ScrollRect. While the list sits at its top, vertical drags shift
 * Center's anchors, which records how far the user has pulled. OnDrag writes the pull distance
 * into _normalizedPosY, and OnEndDrag reads it to decide whether to raise onThresholdExceeded.
 * OnEndDrag then snaps Center back to the top edge.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Evolution.UI
{
    public class UIRefreshDrag : MonoBehaviour, IEndDragHandler, IDragHandler
    {
        public float Speed = 0.5f;

        private float _normalizedPosY;
        public float NormalizedLength { get; private set; }

        public RectTransform Center;
        public UnityEvent onThresholdExceeded;
        public ScrollRect scrollRect;
        [Range(0, 1)]
        public float threshold = 0.75f;

        public void OnDrag(PointerEventData eventData)
        {
            // Once the list is scrolled away from the top, Center is pinned to the top and the
            // pull resets, so dragging mid-list never counts.
            if (scrollRect.verticalNormalizedPosition < 1)
            {
                Center.anchorMin = new Vector2(0, 1);
                Center.anchorMax = new Vector2(1, 1);
                _normalizedPosY = 0;
            }
            else
            {
                var delta = eventData.delta.y;
                // Pixel delta is scaled by screen height and Speed. On a 1000 px screen with Speed
                // 0.5, a downward drag of 200 px (delta -200) lowers the anchors by 0.1, from 1 to
                // 0.9. The result is clamped to [0,1].
                Center.anchorMin = new Vector2(Center.anchorMin.x, Mathf.Clamp01(Center.anchorMin.y + delta / Screen.height * Speed));
                Center.anchorMax = new Vector2(Center.anchorMax.x, Mathf.Clamp01(Center.anchorMax.y + delta / Screen.height * Speed));
                _normalizedPosY = 1 - Center.anchorMin.y;
                // With threshold 0.75, anchorMin.y 0.375 gives InverseLerp 0.5 and a length of
                // 0.5. Anchors at or above 0.75 give 0.
                NormalizedLength = 1 - Mathf.InverseLerp(0, threshold, Center.anchorMin.y);
            }

        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // With threshold 0.75, the pull must take anchorMin.y below 0.25.
            if (_normalizedPosY > threshold)
            {
                //The threshold is exceeded, raise the event
                if (onThresholdExceeded != null)
                    onThresholdExceeded.Invoke();
            }

            // Runs whether or not the event fired.
            Center.anchorMin = new Vector2(0, 1);
            Center.anchorMax = new Vector2(1, 1);
            _normalizedPosY = 0;
        }
    }
}
