/*
 * Server calls for a user's friend list: fetch, add, remove and search by text, each answering
 * through a callback.
 */
using System;
using Evolution.Social;

namespace Evolution.Webservice.Interfaces  
{
	public interface ISocialService  
	{
		void GetFriends(Action<User[]> callBack);
		void AddFriend(User user, Action callBack);
		void RemoveFriend(User user, Action callBack);
		void FindFriend(string seekString, Action<User[]> callBack);
	}
}
