/*
 * Drives a pull-to-refresh icon from the drag progress: each frame the arrow's color and z
 * rotation and the background color are interpolated between their start and end values by
 * RefreshDrag.NormalizedLength.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evolution.UI {
    public class RefreshIconViewController : MonoBehaviour
    {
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


        private void Update()
        {
            var normalizedLength = RefreshDrag.NormalizedLength;

            Arrow.color = Color.Lerp(ArrowColorStart, ArrowColorEnd, normalizedLength);
            // Mathf.Lerp clamps to 0..1; with a start of 0, an end of 180 and a length of 0.5, the
            // arrow sits at 90 degrees.
            Arrow.rectTransform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(ArrowAngleStart, ArrowAngleEnd, normalizedLength));

            Background.color = Color.Lerp(BackgroundColorStart, BackgroundColorEnd, normalizedLength);
        }
    }
}
