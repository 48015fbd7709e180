/*
 * Turns a ResultStats model into localized text lines and a pie chart of won, lost and drawn
 * matches. Assigning Model formats the five summary strings. It then instantiates three
 * ResultLinePrefab rows under this transform for won, drawn and lost, and adds one chart segment
 * for each of those outcomes.
 */
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Ranking;
using Evolution.UI.ViewControllers;
using Evolution.UI.ViewControllers.Ranking;
using UnityEngine;

public class ResultsStatsViewController : MonoBehaviour, IViewModel<ResultStats>
{
    private ILocalization _localization;

    private ResultStats _model;

    /// <summary>
    /// These defaults are overwritten when Model is set.
    /// </summary>
    [HideInInspector]
    public string TotalDrawn = "Unentschieden: {0} ({1})";

    [HideInInspector]
    public string TotalLost = "Verloren: {0} ({1})";

    [HideInInspector]
    public string TotalMatches = "Spiele insgesamt: {0}";

    [HideInInspector]
    public string TotalPerfectMatches = "Perfekte Spiele: {0}";

    [HideInInspector]
    public string TotalWon = "Gewonnen: {0} ({1})";

    public Color Draw;

    public Color Lost;

    public UIPieChartController PieChartController;

    public GameObject ResultLinePrefab;

    public Color TextColor;

    public Color Won;

    /// <summary>
    /// Resolved on first access and cached, so Model can be assigned before any lifecycle method
    /// has run.
    /// </summary>
    public ILocalization Localization
    {
        get
        {
            return _localization ??
                   (_localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>());
        }
    }

    public ResultStats Model
    {
        get { return _model; }
        set
        {
            _model = value;

            TotalMatches = string.Format("{0}: {1}", Localization.GetText("ClosedGames"), _model.MatchesTotal);

            // P0 formats a fraction as a whole percentage, so the percentage values are expected
            // in the range 0 to 1: 0.25 shows as 25 with the culture's percent sign.
            TotalWon = string.Format("{0}: {1} ({2:P0})", Localization.GetText("Won"), _model.WonTotal, _model.WonPercentage);

            TotalLost = string.Format("{0}: {1} ({2:P0})", Localization.GetText("Lost"), _model.LostTotal, _model.LostPercentage);

            TotalDrawn = string.Format("{0}: {1} ({2:P0})", Localization.GetText("Draw"), _model.DrawnTotal, _model.DrawPercentage);

            TotalPerfectMatches = string.Format("{0}: {1}", Localization.GetText("PerfectGames"), _model.PerfectMatchesTotal);

            // Sibling indexes 1 to 3 place the rows after the first existing child. Nothing is
            // cleared, so assigning Model twice adds a second set of rows and chart segments.
            InstantiateLine(TotalWon, Won, TextColor, 1);

            InstantiateLine(TotalDrawn, Draw, TextColor, 2);

            InstantiateLine(TotalLost, Lost, TextColor, 3);

            PieChartController.AddSegment(new PieChartSegment(_model.WonPercentage, Won));

            PieChartController.AddSegment(new PieChartSegment(_model.LostPercentage, Lost));

            PieChartController.AddSegment(new PieChartSegment(_model.DrawPercentage, Draw));
        }
    }

    /// <summary>
    /// If the prefab lacks ResultLineView, one is added; TryGetComponent then fetches whichever
    /// component exists before filling it.
    /// </summary>
    private void InstantiateLine(string text, Color color, Color textColor, int index)
    {
        var nextObject = Instantiate(ResultLinePrefab);
        nextObject.transform.SetParent(transform, false);

        nextObject.transform.SetSiblingIndex(index);
        ResultLineView nextLineView = nextObject.GetComponent<ResultLineView>();

        if (nextLineView == null)
            nextObject.AddComponent<ResultLineView>();

        if (nextObject.TryGetComponent(out nextLineView))
        {
            nextLineView.Color = color;
            nextLineView.Text = text;
            nextLineView.TextColor = textColor;
        }

    }
}
