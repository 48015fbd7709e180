/*
 * Searches for users and lists them as instantiated cells. FindFriends shows an activity indicator
 * and passes the search text to the friend manager. The callback sets Model, whose setter destroys
 * the old cells and creates one cell per user. Awake removes this component if no friend manager
 * is registered.
 */
using System.Collections.Generic;
using System.Linq;
using Evolution.EVODebug;
using Evolution.Interfaces;
using Evolution.Social;
using UnityEngine;
using UnityEngine.UI;

namespace Evolution.UI.ViewControllers.Friends
{
    public class FindFriendViewController : MonoBehaviour, IViewModel<List<User>>
    {
        public InputField SearchField;
        public GameObject FriendCellPrefab;
        public Transform ListTransform;
        public GameObject NoFriendsFoundText;

        public GameObject ActivityIndicator;

        private List<User> _friendList;

        private IFriendManager _friendManager;

        /// <summary>
        /// Setting Model always rebuilds the whole list, even when the same list is assigned again.
        /// </summary>
        public List<User> Model
        {
            get { return _friendList; }
            set
            {
                _friendList = value;
                PopulateView(value);
            }
        }

        /// <summary>
        /// Returns null after logging when the prefab lacks a FriendListButtonController.
        /// PopulateView ignores the return value.
        /// </summary>
        private FriendListButtonController CreateFrindListItem(User user)
        {
            var cell = Instantiate(FriendCellPrefab);
            var btn = cell.GetComponent<FriendListButtonController>();
            if (btn == null)
            {
                GaltaRio.Logger.Error("Unable to get SessionListButtonBase from gameobject");
                return null;
            }
            btn.Model = user;
            // Passing false keeps the prefab's local layout values instead of its world position.
            btn.transform.SetParent(ListTransform, false);
            return btn;
        }

        private void PopulateView(List<User> value)
        {
            var childCount = ListTransform.childCount;
            // Destroy is deferred until the end of the frame, so the old cells still exist while
            // the new ones are added below.
            for (var i = childCount - 1; i >= 0; i--)
            {
                Destroy(ListTransform.GetChild(i).gameObject);
            }

            foreach (var user in value)
            {
                CreateFrindListItem(user);
            }
        }

        private void Awake()
        {
            _friendManager = ServiceContainer.Instance.GetService<IFriendManager>();
            // Removes only this component, not the GameObject.
            if (_friendManager == null)
            {
                GaltaRio.Logger.Error("Unable to get the Friend manager. Did you forget to initialize it?");
                Destroy(this);
            }
        }

        public void FindFriends()
        {
            // Stays on until the callback runs.
            ActivityIndicator.SetActive(true);
            _friendManager.FindFriends(SearchField.text, users =>
            {
                
                // A null result keeps the previous cells. An empty list clears them and shows
                // the text.
                if (users == null)
                {
                    NoFriendsFoundText.SetActive(true);
                }
                else
                {
                    // An empty result array shows the text and still rebuilds the list with no
                    // cells.
                    NoFriendsFoundText.SetActive(users.Length == 0);
                    Model = users.ToList();
                }
                ActivityIndicator.SetActive(false);
            }, true);
        }
    }
}
