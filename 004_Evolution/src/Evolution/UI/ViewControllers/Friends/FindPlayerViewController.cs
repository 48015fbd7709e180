/*
 * Searches for players by the text typed into an input field and lists each match as a clickable
 * element under a layout transform. Update copies the field into Query every frame. Find clears
 * the old list, starts an asynchronous search through the friend manager and shows a loading
 * indicator. OnUsersFound then removes the indicator, clears the pending flag and builds one
 * element per user. Clicking an element forwards that user's id to a command looked up by name.
 */
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Social;
using UnityEngine;
using UnityEngine.UI;

namespace Evolution.UI.ViewControllers.Friends
{
    public class FindPlayerViewController : MonoBehaviour {

        private GameObject _activityIndicator;
        private bool _isFindingPlayers;
        private ILocalization _localization;
        private IFriendManager _socialService;

        public InstantiatePrefab ActivityIndicator;
        public GameObject Buttons;

        public InputField Input;
        [HideInInspector] public bool NoPlayersFound;
        [HideInInspector] public string Query;

        public GameObject UserElementPrefab;
        public Transform VerticalLayoutGroupTransform;

        /// <summary>
        /// Both services are resolved here, so every other method assumes Awake has run; without a
        /// friend manager the whole GameObject is destroyed.
        /// </summary>
        void Awake() {
            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
            _socialService = ServiceLocator<ServiceContainer>.Instance.GetService<IFriendManager>();
            if(_socialService == null) {
                EVODebug.GaltaRio.Logger.Info("Could not get FriendManager from GameServices! Was it initialized correctly?");
                Destroy(gameObject);
            }
        }

        void OnEnable() {
        }

        // Update is called once per frame
        void Update() {
            // Query is refreshed from the input field every frame, so Find always uses the current
            // text.
            Query = Input.text;
        }

        public void Find() {
            // Empty text does nothing, and while a search is pending further calls return early so
            // results of two searches don't mix in the list.
            if(string.IsNullOrEmpty(Query) || _isFindingPlayers)
                return;

            ClearList();
            _socialService.FindFriends(Query, OnUsersFound, true); 
            // OnUsersFound sets this back to false when results arrive.
            _isFindingPlayers = true;
            NoPlayersFound = false;
            ShowLoadingIndicator(_localization.GetText("LookingForPlayer"));
        }

        public void Close() {
            ClearList();
            Query = "";
            NoPlayersFound = false;

            Buttons.SetActive(true);
        }

        private void OnUsersFound(User[] foundUsers) {

            // Guarded because _activityIndicator is only assigned by ShowLoadingIndicator.
            if(_activityIndicator != null)
                Destroy(_activityIndicator);
            _isFindingPlayers = false;
            PopulateList(foundUsers);
        }

        private void PopulateList(ICollection<User> users) {
            // An empty result only sets NoPlayersFound; the list was already cleared by Find.
            if(users.Count == 0) {
                NoPlayersFound = true;
            } else {
                foreach(User user in users) 
                {
                    InstantiateUserElement(user);
                }
            }
        }

        private void ClearList() {
            VerticalLayoutGroupTransform.DestroyChildren();
        }

        private void InstantiateUserElement(User user) {
            GameObject go = Instantiate(UserElementPrefab);
            // Passing false keeps the prefab's local position and scale instead of its world ones,
            // so the layout group places it; SetAsLastSibling keeps elements in the order of the
            // result array.
            go.transform.SetParent(VerticalLayoutGroupTransform, false);
            go.transform.SetAsLastSibling();

            FriendListButtonController controller = go.GetComponent<FriendListButtonController>();
            controller.Model = user;
            // The lambda captures the user, so each element reports its own UserId.
            controller.Clicked += () => OnUserElementClicked(user.UserId); 
        }


        private void OnUserElementClicked(int userId) {
            ServiceLocator<ServiceContainer>.Instance.GetService<ICommand>("OnUserElementClickedCommand").Invoke(userId);
        }

        private void ShowLoadingIndicator(string text) {
            _activityIndicator = ActivityIndicator.Execute(true, true);
            ActivityIndicatorViewController control;
            // The text is set only when the spawned indicator carries an
            // ActivityIndicatorViewController.
            if(_activityIndicator.TryGetComponent(out control)) {
                control.Text = text;
            }
        }
    }
}
