/*
 * Data for one pie chart slice: its color and its share of the circle.
 */
using UnityEngine;

namespace Evolution.UI.ViewControllers
{
    public interface IPieChartSegment
    {
        Color Color { get; set; }
        float Percent { get; set; }
    }
}
