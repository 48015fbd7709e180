/*
 * Plain mutable slice data; UIPieChartController.AddSegment reads Color and Percent once, when it
 * creates the slice.
 */
using UnityEngine;

namespace Evolution.UI.ViewControllers
{
    [System.Serializable]
    public class PieChartSegment : IPieChartSegment
    {
        #region Constructors

        public PieChartSegment(float percent, Color color)
        {
            // Percent is later used as an Image fillAmount, so 0.25 draws a quarter circle.
            Percent = percent;
            Color = color;
        }

        #endregion Constructors

        #region Properties

        public Color Color { get; set; }

        /// <summary>
        ///     Gets and sets Percent
        /// </summary>
        public float Percent { get; set; }

        #endregion Properties
    }
}
