/*
 * Plays the radar layout tweens only when the selection count crosses between zero and non-zero;
 * the title fades forwards on the first selection and backwards when the selection is emptied.
 */
using Evolution.UI.Tweening;
using UnityEngine;

public class RadarAnimationController : MonoBehaviour
{
    public TweenAnchor RadarTween;
    public TweenAnchor SliderTween;
    public TweenAnchor OpponentsViewTween;
    public TweenCanvasGroup RadarTitleTween;

    private int _currentSelectedCount;

    /// <summary>
    /// Moving between non-zero counts, such as 2 to 3, does nothing and keeps the old stored count,
    /// which is enough because only zero against non-zero is checked.
    /// </summary>
    public void OnSelectionMade(int selectionCount)
    {
        if (_currentSelectedCount == 0 && selectionCount > 0)
        {
            RadarTween.Play();
            SliderTween.Play();
            OpponentsViewTween.Play();
            RadarTitleTween.PlayForwards();

            _currentSelectedCount = selectionCount;
        }
        else if (_currentSelectedCount > 0 && selectionCount == 0)
        {
            RadarTween.Play();
            SliderTween.Play();
            OpponentsViewTween.Play();
            RadarTitleTween.PlayBackwards();

            _currentSelectedCount = selectionCount;
        }
    }
}
