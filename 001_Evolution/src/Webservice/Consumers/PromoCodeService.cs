/*
 * Redeems a promo code for the current user. UseCode sends the code to the UsePromoCode endpoint,
 * with the user's id as receiver, and hands the parsed GetPromoCodeResponse to the callback.
 */
using System;
using Evolution.Web;
using Evolution.Webservice.Consumers;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using Newtonsoft.Json;
using UnityEngine;

namespace Evolution.Webservice.Consumers
{
    public class PromoCodeService : WebConsumerBase, IPromoCodeService
    {
        public PromoCodeService(IWebserviceManager manager) : base(manager)
        {
        }

        /// <summary>
        /// Callback receives null for a non-OK status or for any parse error, so null covers both
        /// rejection and failure.
        /// </summary>
        public void UseCode(string code, Action<GetPromoCodeResponse> callback = null)
        {
            var request = new GetPromoCodeRequest()
            {
                Code = code,
                ReceiverId = _manager.UserId
            };
            var json = JsonConvert.SerializeObject(request);

            _manager.Consume("UsePromoCode", json, (json2) =>
            {
                try
                {
                    var response = JsonConvert.DeserializeObject<WSResponse>(json2);
                    if (response.code == StatusCode.OK)
                    {
                        // response.data is serialized again and read as GetPromoCodeResponse, so
                        // Json.NET binds its fields by name.
                        var promoCode = JsonConvert.DeserializeObject<GetPromoCodeResponse>(JsonConvert.SerializeObject(response.data));
                        if (callback != null) callback(promoCode);
                    }
                    else
                    {
                        if (callback != null) callback(null);
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged before callback receives null.
                    Debug.LogError("Caught exception: " + e);
                    if (callback != null) callback(null);
                }

            });
        }
    }
}
