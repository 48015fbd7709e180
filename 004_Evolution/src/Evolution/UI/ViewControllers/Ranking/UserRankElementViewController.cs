/*
 * Shows one entry of a ranking list and opens that user's statistics on click. Awake caches the
 * signed-in user. The Model setter turns the entry's name, rank and Elo into display strings and
 * tints Image with PlayerHighlight when the entry matches that user. OnClick builds a nested
 * command that instantiates StatsPrefab, initialises its OpponentStatsViewController with the
 * entry and sends it as a popup.
 */
namespace Evolution.UI.ViewControllers.Ranking
{
    using Common;
    using Interfaces;
    using Social;
    using UnityEngine;
    using UnityEngine.UI;
    using Webservice;
    using Webservice.Interfaces;

    public class UserRankElementViewController : MonoBehaviour, IViewModel<UserRankElement>
    {
        public Color PlayerHighlight;
        public Image Image;
        public GameObject StatsPrefab;

        [HideInInspector]
        public string Name = "Player name";

        [HideInInspector]
        public string Rank = "1";

        [HideInInspector]
        public string Elo = "1000";

        private UserRankElement _user;
        private User _currentUser;

        public UserRankElement Model
        {
            get { return _user; }
            // Relies on Awake having already set _currentUser. Awake runs during Instantiate for
            // an active prefab, which is before RankingListPopulator assigns the model. The
            // highlight is only ever applied, never cleared.
            set
            {
                _user = value;
                Name = _user.Name;
                Rank = _user.Rank.ToString();
                Elo = _user.Elo.ToString();
                if (_currentUser.Equals(_user))
                {
                    Image.color = PlayerHighlight;
                }
            }
        }

        private void Awake()
        {
            _currentUser = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>().User;
        }

        public void OnClick()
        {
            new ShowOpponentStatisticsCommand().Invoke(new ShowOpponentStatisticsCommandArgs{User = _user, StatsPrefab = StatsPrefab});
        }

        public class ShowOpponentStatisticsCommandArgs
        {
            public UserRankElement User;
            public GameObject StatsPrefab;
        }

        public class ShowOpponentStatisticsCommand : ICommand
        {
            public void Invoke(object args = null)
            {
                // Null args does nothing; args of any other type throws InvalidCastException at
                // the cast.
                if (args != null)
                {
                    ShowOpponentStatisticsCommandArgs showOpponentStatisticsArgs =
                        (ShowOpponentStatisticsCommandArgs) args;
                    GameObject nextObj = Instantiate(showOpponentStatisticsArgs.StatsPrefab);
                    OpponentStatsViewController nextView = nextObj.GetComponent<OpponentStatsViewController>();
                    // Without an OpponentStatsViewController on the prefab, the new object is left
                    // as instantiated.
                    if (nextView != null)
                    {
                        nextView.Init(showOpponentStatisticsArgs.User);
                        Popup.PopupRequest.Send(Popup.PopupPriority.Normal, nextView);
                        nextView.Hide();
                    }
                }
            }
        }
    }
}
