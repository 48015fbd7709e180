/*
 * Shows one user's rank against the total. Assigning a response to Model copies its rank and
 * maximum into the public fields and derives a progress fraction. For state or district responses
 * it also stores the region name in Location. A null assignment is ignored and keeps the old
 * values.
 */
namespace Evolution.UI.ViewControllers.Ranking
{
    using Interfaces;
    using UnityEngine;
    using Webservice.RestModels;

    public class RankViewController : MonoBehaviour, IViewModel<GetUserRankResponse>
    {
        private GetUserRankResponse _model;

        public int MaxRank = 10000;

        public int MyRank = 1;

        public float Progress = 1f;
        public bool Show = true;
        public string Location;

        public string MaxRankString
        {
            get { return MaxRank.ToString(); }
        }

        public string MyRankString
        {
            get { return MyRank.ToString(); }
        }

        public GetUserRankResponse Model
        {
            get { return _model; }
            set
            {
                if (value == null)
                    return;

                _model = value;

                // Progress falls from 1 for rank 1 to 0 for the last rank: with MaxRank 101 and
                // MyRank 51 it is 1 - 50/100 = 0.5. The clamp keeps the divisor at least 1, so
                // MaxRank 1 gives 1 - 0/1 = 1 rather than dividing by zero.
                Progress = 1f -
                           (float) (_model.MyRank - 1)/Mathf.Clamp(_model.MaxRank - 1, 1, int.MaxValue);
                MaxRank = _model.MaxRank;
                MyRank = _model.MyRank;
                if (value is GetStateRankResponse)
                {
                    var response = _model as GetStateRankResponse;
                    if (response != null) Location = response.FederalState;
                }
                if (value is GetDistrictRankResponse)
                {
                    var response = _model as GetDistrictRankResponse;
                    if (response != null) Location = response.City;
                }
            }
        }
    }
}
