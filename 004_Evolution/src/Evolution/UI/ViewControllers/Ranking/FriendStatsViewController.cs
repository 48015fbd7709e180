/*
 * Shows one user's won, lost and drawn record as a pie chart with a matching legend. Setting Model
 * clears the chart, turns the three counts into fractions of their sum, adds one segment per
 * result and rebuilds the legend lines from LegendPrefab. A null model shows zero-sized segments
 * and zero counts instead. Awake must have run before Model is set, because the legend text is
 * localized through the service it resolves.
 */
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using UnityEngine;

namespace Evolution.UI.ViewControllers.Ranking
{
    public class FriendStatsViewController : MonoBehaviour, IViewModel<StatsVersusUser>
    {
        public UIPieChartController PieChartController;
        public Transform PieChartLegend;
        public GameObject LegendPrefab;
        public string Name;
        public Color WinColor;
        public Color LostColor;
        public Color DrawColor;
        private StatsVersusUser _model;
        private ILocalization _localization;

        public StatsVersusUser Model
        {
            get { return _model; }
            set
            {
                _model = value;

                PieChartController.ClearSegments();

                if (value != null)
                {
                    Name = value.Name;
                    // Example: Won 3, Lost 1, Drawn 0 gives sum 4, so won is 0.75, lost 0.25 and
                    // drawn 0. With a zero sum all fractions stay 0 rather than 0/0 producing NaN.
                    var sum = _model.Drawn + _model.Lost + _model.Won;

                    var won = 0f;
                    var drawn = 0f;
                    var lost = 0f;

                    if (sum != 0)
                    {
                        won = (float)_model.Won / sum;
                        lost = (float)_model.Lost / sum;
                        drawn = (float)_model.Drawn / sum;
                    }

                    PieChartController.ClearSegments();

                    // Segments are added as drawn, won, lost, while the legend lists Won, Lost,
                    // Draw.
                    PieChartController.AddSegment(new PieChartSegment(drawn, DrawColor));
                    PieChartController.AddSegment(new PieChartSegment(won, WinColor));
                    PieChartController.AddSegment(new PieChartSegment(lost, LostColor));

                    // Old legend lines are destroyed first so that repeated Model assignments do
                    // not stack entries.
                    PieChartLegend.DestroyChildren();
                    AddToLegend("Won", _model.Won, won, WinColor);
                    AddToLegend("Lost", _model.Lost, lost, LostColor);
                    AddToLegend("Draw", _model.Drawn, drawn, DrawColor);
                }
                else
                {
                    ShowDefaultView(value);
                }
            }
        }

        private void Awake()
        {
            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        }

        private void AddToLegend(string key, int count, float percentage, Color color)
        {
            var legendGO = Instantiate(LegendPrefab);
            legendGO.transform.SetParent(PieChartLegend, false);
            var resultLine = legendGO.GetComponent<ResultLineView>();
            resultLine.Color = color;
            // P1 formats the fraction as a percentage with one decimal, so 0.75 appears as 75.0
            // percent in the current culture's style.
            resultLine.Text = $"{_localization.GetText(key)}: {count} ({percentage:P1})";
        }

        private void ShowDefaultView(User user)
        {
            // Reached only with a null model here, so Name ends up null.
            Name = user?.Name;
            PieChartController.AddSegment(new PieChartSegment(0, DrawColor));
            PieChartController.AddSegment(new PieChartSegment(0, WinColor));
            PieChartController.AddSegment(new PieChartSegment(0, LostColor));

            PieChartLegend.DestroyChildren();
            AddToLegend("Won", 0, 0f, WinColor);
            AddToLegend("Lost", 0, 0f, LostColor);
            AddToLegend("Draw", 0, 0f, DrawColor);
        }
    }
}
