/*
 * Pie segment that places its percent label inside its filled arc and keeps the text upright by
 * undoing the segment's z rotation.
 */
using Evolution.Common;
using Evolution.UI.ViewControllers;
using UnityEngine;
using UnityEngine.UI;

public class BestCategorySegment : MonoBehaviour , IPieChartSegment
{
    public Image Image;
    public RectTransform TextTransform;
    public string PercentString ;

    public void UpdateTextPosition()
    {
        // The label sits at half the radius, at the arc's middle angle. A fillAmount of 0.25 spans
        // 90 degrees, so the label goes at 45 degrees, and a width of 200 puts it 50 units out.
        var percent = Image.fillAmount;
        
        var rt = GetComponent<RectTransform>();
        var r = rt.rect.width * .5f;
        var degrees = (percent*360f);
        var half = (degrees*.5f)*Mathf.Deg2Rad;
        var pos = MathExt.PolarToCartesian(r * .5f, half);
        PercentString = string.Format("{0:P0}",percent);
        var rot = transform.rotation.eulerAngles.z;
        TextTransform.anchoredPosition = pos;
        TextTransform.localRotation = Quaternion.Euler(0, 0, -rot);
    }

    public Color Color { get; set; }
    public float Percent { get; set; }
}
