/*
 * Each frame, animates a pull-to-refresh icon from the drag's NormalizedLength, blending arrow
 * colour, arrow angle and background colour between their start and end values.
 */
using UnityEngine;
using UnityEngine.UI;

public class RefreshIconViewController : MonoBehaviour
{
  #region VariableDeclaration

  public Image Arrow;

  public float ArrowAngleEnd;

  public float ArrowAngleStart;

  public Color ArrowColorEnd;

  public Color ArrowColorStart;

  public Image Background;

  public Color BackgroundColorEnd;

  public Color BackgroundColorStart;

  public UIRefreshDrag RefreshDrag;

  public RectTransform RefreshIcon;

  #endregion

  #region Methods

  private void Update()
  {
    var normalizedLength = this.RefreshDrag.NormalizedLength;
    this.Arrow.color = Color.Lerp(this.ArrowColorStart, this.ArrowColorEnd, normalizedLength);
    // Lerp clamps the factor to 0..1. With angles 0 and 180, a half-pulled drag turns the arrow to
    // 90 degrees around z, set as world rotation.
    this.Arrow.rectTransform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(this.ArrowAngleStart, this.ArrowAngleEnd, normalizedLength));
    this.Background.color = Color.Lerp(this.BackgroundColorStart, this.BackgroundColorEnd, normalizedLength);
  }

  #endregion
}
