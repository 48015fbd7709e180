/*
 * Shows one district's result as a two-segment pie chart: the correct share of MaxCorrect and the
 * remaining share, with the correct share as a whole percent for the center text. For example, 3
 * of 4 gives 0.75 and 0.25.
 */
using Evolution.Interfaces;
using Evolution.Ranking.RestModel;
using Evolution.UI.ViewControllers;
using UnityEngine;

public class BestCategoryPieChartView : MonoBehaviour, IViewModel<DistrictCategoryInfo>
{
    public Color CorrectColor;
    public Color IncorrectColor;
    public string Location;
    public string CenterText;
    public UIPieChartController PieChart;
    private DistrictCategoryInfo _model;

    public DistrictCategoryInfo Model
    {
        get { return _model; }
        set
        {
            _model = value;
            // A zero maximum would divide by zero, so the chart gets no segments and Location and
            // CenterText keep their old values.
            if (value.MaxCorrect == 0)
            {
                return;
            }
            var correctPercentage = (float)value.TotalCorrect /value.MaxCorrect;
            var incorrectPercentage = (float) (value.MaxCorrect - value.TotalCorrect) / value.MaxCorrect;
            PieChart.AddSegment(new PieChartSegment(correctPercentage, CorrectColor));
            PieChart.AddSegment(new PieChartSegment(incorrectPercentage, IncorrectColor));
            Location = value.Location;
            CenterText = string.Format("{0:P0}",correctPercentage);
        }
    }
}
