/*
 * Places one scaled pie-chart marker per district result on the slippy map, after clearing the old
 * markers. Marker size grows with the ratio TotalCorrect/MaxCorrect, from 0.7 at the low end of
 * the range to 1 at the top.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution.Interfaces;
using Evolution.Ranking.RestModel;
using UnityEngine;
using UnityEngine.Assertions;

public class BestCategoryPopulator : MonoBehaviour, IViewModel<List<DistrictCategoryInfo>>
{

    public GameObject Prefab;
    private List<DistrictCategoryInfo> _model;
    public SlippyMapMarkersController MarkersController;

    public List<DistrictCategoryInfo> Model
    {
        get { return _model; }
        set
        {
            _model = value;
            MarkersController.ClearMarkers();
            float maxV = 0;
            // minV starts at 0 and only moves down, so the range always includes 0. Ratios 0.5 and
            // 1.0 give scales 0.85 and 1.0.
            float minV = 0;
            foreach (var info in _model)
            {
                if (info.MaxCorrect == 0)
                {
                    minV = 0;
                    continue;
                }
                maxV = Mathf.Max(maxV, info.TotalCorrect/(float)info.MaxCorrect);
                minV = Mathf.Min(minV, info.TotalCorrect/(float)info.MaxCorrect);
            }

            foreach (var info in _model)
            {
                var go = Instantiate(Prefab);
                if (info.MaxCorrect > 0)
                {
                    go.transform.localScale = Vector3.one * Mathf.Lerp(0.7f, 1, Mathf.InverseLerp(minV, maxV, info.TotalCorrect/(float)info.MaxCorrect));
                }
                else
                {
                    // Districts with no maximum count as ratio 0. If every ratio is 0, min and max
                    // match, InverseLerp returns 0 and every marker gets scale 0.7.
                    go.transform.localScale = Vector3.one * Mathf.Lerp(0.7f, 1, Mathf.InverseLerp(minV, maxV,0));
                }
                var pieChart = go.GetComponent<BestCategoryPieChartView>();
                pieChart.Model = info;
                MarkersController.AddMarker(info.Location, new[] {info.Longitude, info.Latitude}, go);
            }
        }
    }
}
