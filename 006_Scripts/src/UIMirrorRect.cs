using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIMirrorRect : MonoBehaviour
{
    private RectTransform _transform;
    public Axis MirrorAlongAxis;

    public RectTransform Transform
    {
        get { return _transform ?? (_transform = GetComponent<RectTransform>()); }
    }

    public enum Axis
    {
        XAxis,
        YAxis
    }

    /// <summary>
    /// Mirrors the anchors and anchored position across the parent's centre. Example: X anchors
    /// 0.1–0.3 become 0.7–0.9. Running it twice restores the original.
    /// </summary>
    [ContextMenu("Execute")]
    public void Execute()
    {
        if(MirrorAlongAxis == Axis.XAxis)
        {
            var anchorMin = Transform.anchorMin;
            Transform.anchorMin = new Vector2(1f - Transform.anchorMax.x, Transform.anchorMin.y);
            // Min and max swap sides, so each takes the mirror of the other.
            Transform.anchorMax = new Vector2(1f - anchorMin.x, Transform.anchorMax.y);
            
            Transform.anchoredPosition = new Vector2(Transform.anchoredPosition.x * -1,Transform.anchoredPosition.y);
            

        }else
        {
            var anchorMin = Transform.anchorMin;
            Transform.anchorMin = new Vector2(Transform.anchorMin.x, 1f - Transform.anchorMax.y);
            Transform.anchorMax = new Vector2(Transform.anchorMax.x, 1f - anchorMin.y);

            
            Transform.anchoredPosition = new Vector2(Transform.anchoredPosition.x, Transform.anchoredPosition.y * -1);
        }


    }
}
