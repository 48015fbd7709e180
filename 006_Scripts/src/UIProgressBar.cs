/*
 * Every frame, also in edit mode, sets the right anchor of both the bar and the thumb to Progress,
 * which stretches the bar and moves the thumb.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIProgressBar : MonoBehaviour 
{
    [Range(0f, 1f)]
    public float Progress;
    public RectTransform ProgressBar;
    public RectTransform Thumb;

	void Update () 
    {
        ProgressBar.anchorMax = new Vector2(Progress, ProgressBar.anchorMax.y);
        Thumb.anchorMax = new Vector2(Progress, Thumb.anchorMax.y);
	}
}
