/*
 * Sends in-app purchase and gift requests to the webservice. Each method serializes a request to
 * JSON, passes it to the manager's Consume under a named endpoint, and turns the WSResponse into a
 * callback result. Purchases report success only when the status is exactly OK. The two gift
 * methods catch failures and still answer the callback, whereas the regional pack methods do not
 * catch.
 */
using System.Collections.Generic;
using Evolution.IAP;
using UnityEngine;
using Evolution;
using Evolution.Web;
using Evolution.Webservice.Consumers;
using QuizCore.Webservice.Interfaces;
using Evolution.Webservice;
using System;
using Newtonsoft.Json;
using Evolution.Webservice.Interfaces;
using QuizCore.Webservice.RestModels;

namespace QuizCore.Webservice.Consumers
{
    public class InAppPurchasesService : WebConsumerBase, IInAppPurchasesService
    {
        public InAppPurchasesService(IWebserviceManager manager) : base(manager)
        {
        }

        public void BuyRegionalPack(int recipientId, IAPIdentifier region, Action<bool> callback = null)
        {
            BuyRegionalPackRequest request = new BuyRegionalPackRequest(recipientId, region);
            string postData = JsonConvert.SerializeObject(request);
            _manager.Consume("BuyRegionalPack", postData, (json) =>  {
                var response = JsonConvert.DeserializeObject<WSResponse>(json);
                // The callback is optional; when it is null the response is parsed but nothing is
                // reported.
                if (callback != null)
                    callback(response.status == "OK");
            },true);
        }

        public void BuyRegionalBundlePack(int recipientId, IAPIdentifier id, Action<bool> callback = null)
        {
            BuyRegionalBundlePackRequest request = new BuyRegionalBundlePackRequest(recipientId, id);
            string postData = JsonConvert.SerializeObject(request);
            _manager.Consume("BuyRegionalBundlePack", postData, (json) =>  {
                var response = JsonConvert.DeserializeObject<WSResponse>(json);
                if (callback != null)
                    callback(response.status == "OK");
            },true);
        }

        public void BuyProductForFriend(BuyDetails details, Action<bool> callback = null)
        {
            var postData = JsonConvert.SerializeObject(details);
            // Any exception in this block, including one thrown by the callback, leads to
            // callback(false) before the error is logged.
            _manager.Consume("BuyGiftForFriend", postData, (json) => { try
            {
                var response = JsonConvert.DeserializeObject<WSResponse>(json);
                if (callback != null)
                    callback(response.status == "OK");
            }catch(Exception e)
            {
                if (callback != null)
                    callback(false);
                Debug.LogError(e);
            }
            }, true);
        }

        public void GetGifts(Action<List<InAppGift>> callback)
        {
            // The request carries only the manager's current user id.
            var request = new Evolution.Ranking.DefaultUserRequest(_manager.UserId);

            var postData = JsonConvert.SerializeObject(request);
            _manager.Consume("GetAllInAppGifts", postData, (json) => {
                try
                {
                    var response = JsonConvert.DeserializeObject<WSResponse>(json);
                    // The data is serialized back to JSON and parsed again, which converts
                    // whatever shape the response deserializer produced into a typed gift list.
                    var gifts = JsonConvert.DeserializeObject<List<InAppGift>>(JsonConvert.SerializeObject(response.data));

                    if (callback != null)
                        callback(gifts);
                }
                catch (Exception e)
                {
                    // On any failure the callback receives an empty list rather than null, so
                    // callers can iterate without a null check.
                    Debug.LogError(e);
                    if (callback != null)
                        callback(new List<InAppGift>());
                }
            }, true);
        }
    }
}
