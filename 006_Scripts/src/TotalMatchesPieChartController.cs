using Evolution.UI.ViewControllers;
using UnityEngine;

/// <summary>
/// A map marker: a pie of a city's won, lost and drawn matches with the total in the centre.
/// </summary>
public class TotalMatchesPieChartController : MonoBehaviour
{
    public Color WonColor;
    public Color LostColor;
    public Color DrawnColor;
    public UIPieChartController PieChart;
    public string City;
    public string CenterText;

    public void Init(int won, int lost, int drawn, int total, string city)
    {
        City = city;
        CenterText = total.ToString();
        // Without matches there is nothing to divide, so no segment is drawn.
        if (total == 0)
            return;
        PieChart.AddSegment(new PieChartSegment((float)won / total, WonColor));
        PieChart.AddSegment(new PieChartSegment((float)lost / total, LostColor));
        PieChart.AddSegment(new PieChartSegment((float)drawn / total, DrawnColor));
    }
}
