/*
 * Contract for listing, searching, adding and removing friends; results arrive through optional
 * callbacks, and searches exclude friends unless excludeFriends is false.
 */
using System;
using Evolution.Social;

namespace Evolution.Interfaces  
{
	public interface IFriendManager
	{
		void GetFriends(Action<User[]> callback = null);
		void FindFriends(string searchString, Action<User[]> callback, bool excludeFriends = true);
		bool IsFriend(User user);
		void AddFriend(User user, Action callback = null);
		void RemoveFriend(User user, Action callback = null);
	}
}
