/*
 * Wraps a remote key-value store kept in named groups. Each call becomes a JSON request sent
 * through the shared web service manager, and the outcome comes back later through a callback.
 * Every response handler takes the same path: it reads the envelope and gives up with an empty
 * string or null unless the code is OK. It then converts the untyped data payload into a typed
 * response model. Single-value methods answer with a string, and group reads answer with a
 * key-to-value dictionary.
 */
using System.Collections.Generic;
using Evolution.Common;
using Evolution.Web;
using Evolution.Webservice.Consumers;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Evolution.Webservice.Consumers
{
    public class KeyValueService : WebConsumerBase, IKeyValueService
	{
		public KeyValueService(IWebserviceManager manager) : base(manager)
		{

		}

		/// <summary>
		/// Sends the integer as its decimal string, in the same request model SetValue uses, and
		/// passes the returned Value to the callback. Unlike the other methods, it catches and logs
		/// any exception thrown while handling the response, and in that case the callback is not
		/// reached.
		/// </summary>
		public void AddValue(string key, string group, int value, Action<string> callback = null)
		{
			var data = new SetKeyValueGetRequest { Group = group, Key = key, Value = value.ToString() };

			string json = JsonConvert.SerializeObject(data);
			_manager.Consume("addkeyvalue", json, delegate(string json1)
			{
			    try{ 
					WSResponse response = JsonConvert.DeserializeObject<WSResponse>(json1);

					if (response.code != StatusCode.OK)
					{
						if (callback != null)
							callback("");
						return;
					}

					KeyValueResponseCode responseCode;
					// Only a status that EnumX.TryParse accepts as a KeyValueResponseCode, whose
					// sole member is Ok, reaches the success branch; any other status gives the
					// callback an empty string.
					if (EnumX.TryParse(response.status, true, out responseCode))
					{
						// response.data arrives untyped, so it is serialized again and read back
						// as GetKeyValueGetResponse to reach its Value.
						GetKeyValueGetResponse val = JsonConvert.DeserializeObject<GetKeyValueGetResponse>(JsonConvert.SerializeObject(response.data));
						if (callback != null)
							callback(val.Value);
					}
					else
					{
						if (callback != null)
							callback("");

					}
			        }catch(Exception e){
						Debug.Log(e);
			        }
			}, true);
		}

		public void GetValue(string key, string group, Action<string> callback)
		{
			var data = new GetKeyValueGetRequest { Key = key, Group = group };
			string json = JsonConvert.SerializeObject(data);

			_manager.Consume("GetKeyValue", json, delegate(string json1)
			{
				WSResponse response = JsonConvert.DeserializeObject<WSResponse>(json1);

				if (response.code != StatusCode.OK)
				{
					if(callback != null)
						callback("");
					return;
				}

				KeyValueResponseCode responseCode;
				if (EnumX.TryParse(response.status, true, out responseCode))
				{
					GetKeyValueGetResponse val = JsonConvert.DeserializeObject<GetKeyValueGetResponse>(JsonConvert.SerializeObject(response.data));
					if(callback != null)
						callback(val.Value);
				}
				else
				{
					if(callback != null)
						callback("");
					
				}
			}, true);
		}

		/// <summary>
		/// Override is copied into the request unchanged. On success the callback receives
		/// response.data passed through ToString, not a typed field.
		/// </summary>
		public void SetValue(string key, string value, string group, bool Override = false, Action<string> callBack = null)
		{
			var data = new SetKeyValueGetRequest { Key = key, Group = group, Value = value, Override = Override };


			string json = JsonConvert.SerializeObject(data);
			_manager.Consume("SetKeyValue", json, delegate(string json1)
			{
				WSResponse response = JsonConvert.DeserializeObject<WSResponse>(json1);

				if (response.code != StatusCode.OK)
				{
					if(callBack != null)
						callBack("");
					return;
				}

				KeyValueResponseCode responseCode;
				if (EnumX.TryParse(response.status, true, out responseCode))
				{
					if(callBack != null)
						callBack(response.data.ToString());
				}
				else
				{
					// A status that does not parse still yields an empty string, and the raw
					// response JSON is logged as a warning.
					if (callBack != null)
						callBack("");

					Evolution.EVODebug.GaltaRio.Logger.Warn("[InventoryService] Failed to Save inventory: " + json1);
				}
			}, true);
		}

		/// <summary>
		/// Returns every pair in the group. Failure is reported as null rather than an empty
		/// dictionary, so callers must check for null, and only the envelope code is checked here,
		/// not the status.
		/// </summary>
		public void GetGroupValues(string group, Action<Dictionary<string, string>> callback)
		{
			var data = new GetGroupValuesRequest { Group = group };


			string json = JsonConvert.SerializeObject(data);
			_manager.Consume("getallkeyvalues", json, delegate(string json1)
			{
				WSResponse response = JsonConvert.DeserializeObject<WSResponse>(json1);

				if (response.code != StatusCode.OK)
				{
					if (callback != null)
						callback(null);
					return;
				}

				GetGroupValuesResponse val = JsonConvert.DeserializeObject<GetGroupValuesResponse>(JsonConvert.SerializeObject(response.data));
				if (callback != null)
					callback(val.Pairs);
			}, true);
		}

		/// <summary>
		/// Same flow as the group read above, but it sends the user id along and calls a separate
		/// endpoint.
		/// </summary>
		public void GetGroupValues(int userId, string group, Action<Dictionary<string, string>> callback)
		{
			var data = new GetGroupValuesOfUserRequest(userId, group);
			string json = JsonConvert.SerializeObject(data);

			_manager.Consume("getallkeyvaluesofuser", json, delegate(string json1)
			{
				WSResponse response = JsonConvert.DeserializeObject<WSResponse>(json1);

				if (response.code != StatusCode.OK)
				{
                    if (callback != null)
                        callback(null);
					return;
				}

                    GetGroupValuesResponse val = JsonConvert.DeserializeObject<GetGroupValuesResponse>(JsonConvert.SerializeObject(response.data));
                    if (callback != null)
                        callback(val.Pairs);
			}, true);
		}

		/// <summary>
		/// Target of the status parse in the single-value methods; with only Ok defined, it decides
		/// which statuses count as success.
		/// </summary>
		public enum KeyValueResponseCode
		{
			Ok
		}
	}
}
