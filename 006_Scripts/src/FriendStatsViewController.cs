/*
 * Shows a head-to-head record against one other player. Setting Model stores the stats, spawns the
 * avatar and dresses it from the inventory JSON, then rebuilds a three-slice pie chart and a
 * matching three-line legend. Each count becomes a share of won + lost + drawn, and that same
 * share feeds both the chart segment and the legend percentage. AddToLegend uses the localization
 * service fetched in Awake, so Awake must have run before a legend line is built.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.UI.ViewControllers;
using QuizCore.CharacterCreator;
using QuizCore.Game;
using UnityEngine;
using UnityEngine.UI;

public class FriendStatsViewController : MonoBehaviour, IViewModel<StatsVersusUser>
{
    public UIPieChartController PieChartController;
    public Transform PieChartLegend;
    public GameObject LegendPrefab;
    public string Name;
    public InstantiatePrefab AvatarView;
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
                Name = _model.Name;

                GameObject avatarInstance = AvatarView.Execute();
                CharacterViewController characterViewController =
                    avatarInstance.GetComponent<CharacterViewController>();
                characterViewController.Init(ItemInventory.GetInventoryFromJson(_model.InventoryJson));

                // Example: 3 won, 1 lost and 1 drawn give a total of 5 and shares of 0.6, 0.2 and
                // 0.2. With no games the total is 0, the divisions are skipped and every share
                // stays 0, so nothing is divided by zero.
                int total = _model.Drawn + _model.Lost + _model.Won;
                float winRatio = 0;
                float drawRatio = 0;
                float lostRatio = 0;

                if (total != 0)
                {
                    // The float cast makes the division fractional; integer division would give 0
                    // for every share below 1.
                    winRatio = (float) _model.Won/total;
                    lostRatio = (float) _model.Lost/total;
                    drawRatio = (float) _model.Drawn/total;
                }

                PieChartController.ClearSegments();

                // Segments go in as draw, win, lost, while the legend lists won, lost, draw, so
                // the colors are what tie each slice to its legend line.
                PieChartController.AddSegment(new PieChartSegment(drawRatio, DrawColor));
                PieChartController.AddSegment(new PieChartSegment(winRatio, WinColor));
                PieChartController.AddSegment(new PieChartSegment(lostRatio, LostColor));

                // Old legend lines are destroyed first so that assigning Model again does not
                // stack duplicate lines.
                PieChartLegend.DestroyChildren();
                AddToLegend("Won", _model.Won, winRatio, WinColor);
                AddToLegend("Lost", _model.Lost, lostRatio, LostColor);
                AddToLegend("Draw", _model.Drawn, drawRatio, DrawColor);
            }
            else
            {
                ShowDefaultView(value);
            }
        }
    }

    private void Awake()
    {
        _localization =
            ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    /// <summary>
    /// Instantiates one legend line under PieChartLegend, keeping its local layout because
    /// worldPositionStays is false, and labels it as localized key, count and percentage. The P1
    /// format multiplies by 100 and keeps one decimal, so 0.6 prints as 60.0 with the current
    /// culture's percent sign.
    /// </summary>
    private void AddToLegend(string key, int count, float percentage, Color color)
    {
        GameObject legendGO = Instantiate(LegendPrefab);
        legendGO.transform.SetParent(PieChartLegend, false);

        var statsLineView = legendGO.GetComponent<Evolution.UI.ViewControllers.Ranking.ResultLineView>();

        statsLineView.Color = color;
        statsLineView.Text = String.Format("{0}: {1} ({2:P1})", _localization.GetText(key), count, percentage);
    }

    /// <summary>
    /// Builds the same avatar, three zero-sized segments and three legend lines with zero counts
    /// and shares, using only a plain user record without match statistics.
    /// </summary>
    private void ShowDefaultView(User user)
    {
        Name = user.Name;

        GameObject avatarInstance = AvatarView.Execute();
        CharacterViewController characterViewController =
            avatarInstance.GetComponent<CharacterViewController>();
        characterViewController.Init(ItemInventory.GetInventoryFromJson(user.InventoryJson));

        PieChartController.AddSegment(new PieChartSegment(0, DrawColor));
        PieChartController.AddSegment(new PieChartSegment(0, WinColor));
        PieChartController.AddSegment(new PieChartSegment(0, LostColor));

        PieChartLegend.DestroyChildren();
        AddToLegend("Won", 0, 0, WinColor);
        AddToLegend("Lost", 0, 0, LostColor);
        AddToLegend("Draw", 0, 0, DrawColor);
    }
}
