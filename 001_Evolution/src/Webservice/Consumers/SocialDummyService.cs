/*
 * Keeps a friend list in memory, seeded with six users in the constructor. It answers each
 * ISocialService call at once by invoking the callback synchronously, without any web request.
 */
using System;
using System.Collections.Generic;
using Evolution.Social;
using Evolution.Webservice.Interfaces;
using Newtonsoft.Json;

namespace Evolution.Webservice.Consumers
{
    public class SocialDummyService : WebConsumerBase, ISocialService
    {
        private List<User> _users;

        public SocialDummyService(IWebserviceManager manager) : base(manager)
        {
            _users = new List<User> {
                new User { Name = "Alex", UserId = 1 },
                new User { Name = "Sam", UserId = 2 },
                new User { Name = "Robin", UserId = 3 },
                new User { Name = "Kim", UserId = 4 },
                new User { Name = "Jordan", UserId = 5 },
                new User { Name = "Casey", UserId = 6 }
            };
        }

        public void GetFriends(Action<User[]> callBack)
        {
            // Callbacks are invoked without a null check here, so callers must always supply one.
            callBack(_users.ToArray());
        }

        public void AddFriend(User user, Action callBack)
        {
            _users.Add(user);
            callBack();
        }

        public void RemoveFriend(User user, Action callBack)
        {
            // List.Remove drops the first entry equal to user, and the callback runs even when
            // nothing matched.
            _users.Remove(user);
            callBack();
        }

        public void FindFriend(string seekString, Action<User[]> callBack)
        {
            // The substring match on Name is case-sensitive, and an empty seekString matches every
            // user.
            callBack(_users.FindAll(x => x.Name.Contains(seekString)).ToArray());
        }
    }
}
