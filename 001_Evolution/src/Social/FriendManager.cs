/*
 * Caches the user's friend list from a social service and answers friend queries against that
 * cache. GetFriends fills the cache on its first successful fetch and serves later calls from it.
 * Add and remove calls update the cache only once the service reports completion, and IsFriend
 * starts a fetch and answers false while the cache is not yet loaded.
 */
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Webservice.Interfaces;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Evolution.Social
{
    public class FriendManager:IFriendManager
    {
        private readonly ISocialService _service;
        private List<User> _friends;

        public FriendManager(ISocialService service)
        {
            this._service = service;
        }

        public void GetFriends(Action<User[]> callback = null)
        {
            if (this._friends != null)
            {
                callback?.Invoke(this._friends.ToArray());
                return;
            }

            this._service.GetFriends((users) =>
            {
                // A null result leaves the cache unset, so the next call asks the service again.
                this._friends = users != null ? users.ToList() : null;
                callback?.Invoke(users);
            });
        }

        public void FindFriends(string searchString, Action<User[]> callback, bool excludeFriends = true)
        {
            this._service.FindFriend(searchString, (friendArray) =>
            {
                if (excludeFriends == true)
                {
                    // Filtering uses the cache as it stands, so before the first fetch completes
                    // no result is excluded.
                    IEnumerable<User> result = friendArray?.Where(friend => this.IsFriend(friend) == false);
                    callback(result != null ? result.ToArray() : null);
                }
                else
                    callback(friendArray);
            });
        }

        public bool IsFriend(User user)
        {
            try {
                if (this._friends == null) {
                    // Starts a fetch with no callback; its result only helps later calls.
                    this.GetFriends ();
                    return false;
                }
                // Matching relies on User.Equals.
                var item = this._friends.Find (x => x.Equals (user));
                if (item != null)
                    return true;
            } catch (Exception) {				
                return false;
            }
            return false;
        }

        public void AddFriend(User user, Action callback = null)
        {
            this._service.AddFriend(user, () =>
            {
                // Adding before any fetch leaves the cache unset, so the next GetFriends fetches
                // the full list.
                if (this._friends != null)
                    this._friends.Add(user);
                callback?.Invoke();
            });
        }

        public void RemoveFriend(User user, Action callback = null)
        {
            this._service.RemoveFriend(user, () =>
            { 
                // List.Remove also matches by Equals and removes only the first match.
                if (this._friends != null)
                    this._friends.Remove(user);

                callback?.Invoke();
            });
        }
    }
}
