/*
 * Lists the current user's friends and filters them locally by name. Awake starts loading the
 * friend list and shows an activity indicator. OnFriendsFound removes the indicator and creates
 * one row per friend, stored in a dictionary from user to row so later filtering and removal can
 * find it. Find hides rows instead of destroying them, and Close makes every row visible again. A
 * FriendRemoved event from a row destroys that row and drops it from the dictionary, and clicking
 * a row sends the user id to a challenge command.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Social;
using UnityEngine;
using UnityEngine.UI;

namespace Evolution.UI.ViewControllers.Friends
{
    public class PlayVersusFriendViewController : MonoBehaviour {

        /// <summary>
        /// Every created row is stored here; filtering, Close and removal act only on rows present
        /// in this dictionary.
        /// </summary>
        private readonly Dictionary<User, GameObject> _userFriends = new Dictionary<User, GameObject>();

        private GameObject _activityIndicator;
        private IFriendManager _friendManager;

        private IPopup _loadingPopup;
        private ILocalization _localization;

        public InstantiatePrefab ActivityIndicator;
        public GameObject Buttons;

        public GameObject FriendElementPrefab;

        public InputField Input;
        public Transform ListTransform;
        [HideInInspector] public string Query;
        public bool NoResultsFound = false;

        /// <summary>
        /// The request starts as soon as the object wakes; without a friend manager the object is
        /// deactivated instead and no list is loaded.
        /// </summary>
        void Awake() {

            _friendManager = ServiceLocator<ServiceContainer>.Instance.GetService<IFriendManager>();
            _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
            if(_friendManager == null) {
                EVODebug.GaltaRio.Logger.Info("Unable to find FriendManager. Was it initialized correctly?");
                gameObject.SetActive(false);
            } else {
                ShowActivityIndicator(_localization.GetText("LookingForFriends"));
                _friendManager.GetFriends(OnFriendsFound);
            }
        }

        void OnEnable() {
        }

        // Update is called once per frame
        void Update() {
            Query = Input.text;
        }

        private void OnFriendsFound(User[] users) {
            Destroy(_activityIndicator);
            // A null and an empty result are treated alike and both set NoResultsFound.
            if(users == null || users.Length == 0) {
                NoResultsFound = true;
            } else {
                foreach(User user in users) {
                    // Dictionary.Add throws for a user equal to one already stored.
                    _userFriends.Add(user, InstantiateFriendElement(user));
                }
            }
        }

        private GameObject InstantiateFriendElement(User user) {
            GameObject go = Instantiate(FriendElementPrefab);
            go.transform.SetParent(ListTransform, false);
            go.transform.SetAsLastSibling();

            FriendListButtonController controller = go.GetComponent<FriendListButtonController>();
            controller.Model = user;
            controller.Clicked += () => OnUserElementClicked(user.UserId);
            controller.FriendRemoved += OnFriendRemoved;

            return go;
        }

        private void OnFriendRemoved(User user) {
            // Ignores users whose row was already removed.
            if(!_userFriends.ContainsKey(user))
                return;
            Destroy(_userFriends[user]);
            _userFriends.Remove(user);
        }

        private void OnUserElementClicked(int userId) {
            ServiceLocator<ServiceContainer>.Instance.GetService<ICommand>("ChallengeUserCommand").Invoke(userId);
        }

        public void Find(string text) {
            NoResultsFound = false;
            Query = text;
            bool show;
            var somethingWasFound = false;

            foreach(KeyValuePair<User, GameObject> keyValuePair in _userFriends) {

                // Matches when the name starts with the query ignoring case, e.g. "an" shows
                // "Anna", or when IsLike matches the whole name as a pattern. An empty query makes
                // StartsWith true, so every row is shown.
                show = keyValuePair.Key.Name.ToUpper().StartsWith(Query.ToUpper())  || IsLike(keyValuePair.Key.Name, Query);
                ShowUser(keyValuePair.Key, show);
                // Set once any row is shown, so NoResultsFound reflects the whole pass, not just
                // the last user.
                if(!somethingWasFound)
                    if(show)
                        somethingWasFound = true;
            }
            NoResultsFound = !somethingWasFound;
        }

        public void Find() {
            Find(Query);
        }

        /// <summary>
        /// Returns whether the user had a row; the callers here ignore it.
        /// </summary>
        private bool ShowUser(User user, bool show) {
           if(_userFriends.ContainsKey(user)) {
                _userFriends[user].SetActive(show);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns toFind into an anchored regex: regex metacharacters are escaped, then each '_'
        /// matches any one character and each '%' any run, and the pattern must cover all of
        /// toSearch, case-sensitively. Example: "J_n%" becomes \AJ.n.*\z, which matches "Jonas" but
        /// not "jonas".
        /// </summary>
        public bool IsLike(string toSearch, string toFind) {
            return new Regex(@"\A" +
                new Regex(@"\.|\$|\^|\{|\[|\(|\||\)|\*|\+|\?|\\").Replace(toFind, ch => @"\" + ch).
                Replace('_', '.').Replace("%", ".*") + @"\z", RegexOptions.Singleline).IsMatch(toSearch);
        }

        public void ShowActivityIndicator(string text) {
            _activityIndicator = ActivityIndicator.Execute(true, true);
            ActivityIndicatorViewController control;
            if(_activityIndicator.TryGetComponent(out control)) {
                control.Text = text;
            }
        }

        /// <summary>
        /// Undoes filtering by showing every stored row, then resets the search state.
        /// </summary>
        public void Close() {
            foreach(KeyValuePair<User, GameObject> keyValuePair in _userFriends) {
                ShowUser(keyValuePair.Key, true);
            }

            Query = "";
            NoResultsFound = false;
            Buttons.SetActive(true);
        }
    }
}
