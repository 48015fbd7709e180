/*
 * Implements the friend operations against the web service, sending each request as JSON through
 * the shared manager and handling the reply in a delegate. Each reply is read as an envelope, and
 * handling stops unless the code is OK. The status must then parse as ChallengeUserResponseCode
 * before the data is used. Lookups deliver a User array, or null on any failure. Add and remove
 * call their parameterless callback in every branch, so callers learn only that the request
 * finished, not whether it worked.
 */
using System;
using Evolution.Common;
using Evolution.Social;
using Evolution.Web;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using Newtonsoft.Json;

namespace Evolution.Webservice.Consumers
{
	public class SocialService : WebConsumerBase, ISocialService
	{
		public SocialService(IWebserviceManager manager) : base(manager)
		{

		}

		public void GetFriends(Action<User[]> callBack)
		{
			// The request needs no parameters, so an empty string is sent as the body.
			_manager.Consume("GetFriends", "", delegate (string json)
			 {
				 WSResponse response = JsonConvert.DeserializeObject<WSResponse>(json);
				 if (response.code != StatusCode.OK)
				 {
					 if (callBack != null)
						 callBack(null);
					 return;
				 }

				 ChallengeUserResponseCode responseCode;
				 if (EnumX.TryParse(response.status, true, out responseCode))
				 {
					 // Friends are pulled from the untyped data by a JSON round trip into
					 // GetFriendsGetResponse.
					 GetFriendsGetResponse val = JsonConvert.DeserializeObject<GetFriendsGetResponse>(JsonConvert.SerializeObject(response.data));
					 if (callBack != null)
						 callBack(val.Friends);
				 }
				 else 			{
					 if (callBack != null)
						 callBack(null);
				 }
			 }, true);
		}

		public void AddFriend(User user, Action callBack)
		{
			_manager.Consume("AddFriend", JsonConvert.SerializeObject(new AddFriendGetRequest
			{
				FriendId = user.UserId
			}), delegate (string json)
			 {
				 WSResponse response = JsonConvert.DeserializeObject<WSResponse>(json);
				 if (response.code != StatusCode.OK)
				 {
					 if (callBack != null)
						 callBack();
					 return;
				 }

				 ChallengeUserResponseCode responseCode;
				 if (EnumX.TryParse(response.status, true, out responseCode))
				 {
					 if (callBack != null)
						 callBack();
				 }
				 else
				 {
					 if (callBack != null)
						 callBack();
				 }
			 }, true);
		}

		public void RemoveFriend(User user, Action callBack)
		{
			// Removal reuses the add request model and sends only the friend's UserId.
			_manager.Consume("RemoveFriend", JsonConvert.SerializeObject(new AddFriendGetRequest
			{
				FriendId = user.UserId
			}), delegate (string json)
			 {
				 WSResponse response = JsonConvert.DeserializeObject<WSResponse>(json);
				 if (response.code != StatusCode.OK)
				 {
					 if (callBack != null)
						 callBack();
					 return;
				 }

				 ChallengeUserResponseCode responseCode;
				 if (EnumX.TryParse(response.status, true, out responseCode))
				 {
					 if (callBack != null)
						 callBack();
				 }
				 else
				 {
					 if (callBack != null)
						 callBack();
				 }
			 }, true);
		}

		public void FindFriend(string seekString, Action<User[]> callBack)
		{
			_manager.Consume("FindFriend", JsonConvert.SerializeObject(new FindFriendGetRequest
			{
				lookupString = seekString
			}), delegate (string json)
			 {
				 WSResponse response = JsonConvert.DeserializeObject<WSResponse>(json);
				 if (response.code != StatusCode.OK)
				 {
					 if (callBack != null)
						 callBack(null);
					 return;
				 }

				 ChallengeUserResponseCode responseCode;
				 if (EnumX.TryParse(response.status, true, out responseCode))
				 {
					 // Search results share the friends response model, so the matches come back
					 // in its Friends array.
					 GetFriendsGetResponse val = JsonConvert.DeserializeObject<GetFriendsGetResponse>(JsonConvert.SerializeObject(response.data));
					 if (callBack != null)
						 callBack(val.Friends);
				 }
				 else
				 {
					 if (callBack != null)
						 callBack(null);
				 }
			 }, true);
		}
	}
}
