/*
 * Builds a list of friends who do not yet own a given in-app product, so the player can pick one
 * to buy it for. Init stores the product identifier, shows an activity indicator and asks the
 * friend manager for friends. A coroutine then queries each friend's "IAP" key-value group and
 * waits until every reply has been counted. After that it removes the indicator and fills
 * FriendsList with buttons, and a click raises UserSelected with that friend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using UnityEngine;

public class BuyForFriendViewController : MonoBehaviour
{
	public GameObject FriendsItemPrefab;
	public bool       ShowTitle;
	public bool       ShowNoFriends;
	public Transform  FriendsList;

	private string _identifier;
	public InstantiatePrefab          ActivityIndicator;
	private ActivityIndicatorViewController _activityIndicator;

    private readonly List<User> _friendsWithoutProduct = new List<User>();

    public event Action<User> UserSelected;

    public void Init(string identifier)
	{
		_identifier = identifier;

		var friendManager = ServiceLocator<ServiceContainer>.Instance.GetService<IFriendManager>();

		var instance = ActivityIndicator.Execute(true);
		_activityIndicator = instance.GetComponent<ActivityIndicatorViewController>();
		_activityIndicator.Text = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>().GetText("PleaseWait");

        ShowTitle = false;
        ShowNoFriends = false;
        
		friendManager.GetFriends(friends => StartCoroutine(GetFriendIapValues(friends)));
	}

    private IEnumerator GetFriendIapValues(ICollection<User> users)
	{
		if (users == null)
		{
			ShowNoFriends = true;
			ShowTitle = false;
			Destroy(_activityIndicator.gameObject);
			yield break;
		}

		// count is raised once per reply. GetValueForFriend calls the callback on every path, so
		// count reaches users.Count once all replies are in.
		int count = 0;
		for (int i = 0; i < users.Count; i++)
		{
			// Each query gets its own copy of the collection plus an index. Only friends reported
			// as lacking the product are collected.
			GetValueForFriend(new List<User>(users), i, (thisFriend, hasProduct) =>
			{
				if (!hasProduct)
				{
					_friendsWithoutProduct.Add(thisFriend);
				}

				count++;
			});
		}
        
		Debug.Log("Waiting for friend data to be loaded");
		// Yields one frame at a time until all replies are counted. With an empty collection, 0 <
		// 0 is false, so the list is built at once and shows the no-friends state.
		while (count < users.Count)
		{
			yield return null;
		}
        
		Debug.Log("Finished loading");
		Destroy(_activityIndicator.gameObject);
		PopulateFriendsList();
	}

	/// <summary>
	/// A friend counts as owning the product only when the IAP group holds the identifier with a
	/// value other than "0". A missing group, a missing key or "0" all report false. For example,
	/// {id: "1"} gives true and {} gives false.
	/// </summary>
	private void GetValueForFriend(IList<User> friends, int index, Action<User, bool> callback)
	{
		var keyValueService = ServiceLocator<WebserviceLocator>.Instance.GetService<Evolution.Webservice.Interfaces.IKeyValueService>();
		keyValueService.GetGroupValues(friends[index].UserId, "IAP", values =>
		{
			if (values != null)
			{
				string value = "0";
				if (values.TryGetValue(_identifier, out value))
				{
					if (value == "0" && callback != null)
					{
						callback(friends[index], false);
					}
					else if (callback != null)
					{
						callback(friends[index], true);
					}
				}
				else if (callback != null)
				{
					callback(friends[index], false);
				}
			}
			else if (callback != null)
			{
				callback(friends[index], false);
			}
		});
	}

	private void PopulateFriendsList()
	{
		// When no friend is left without the product, including when there are no friends at all,
		// the no-friends state is shown instead of the title.
		if (_friendsWithoutProduct.Count == 0)
		{
			ShowNoFriends = true;
			ShowTitle     = false;
			return;
		}

		ShowTitle = true;

		foreach (var friend in _friendsWithoutProduct)
		{
			var instantiatedObject = Instantiate(FriendsItemPrefab);
			instantiatedObject.transform.SetParent(FriendsList, false);
			var view = instantiatedObject.GetComponent<FriendListButton>();
			view.Model = friend;
			view.FriendButtonClicked += OnFriendClicked;
		}
	}

	private void OnFriendClicked(User user)
	{
		// Copying the event to a local before the null check keeps an unsubscribe between the
		// check and the call from clearing it.
		var callback = UserSelected;
		if (callback != null)
		{
            callback(user);
		}
	}
}
