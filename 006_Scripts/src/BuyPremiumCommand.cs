/*
 * Buys a premium upgrade for a recipient through the user authorization service instead of the
 * store. The _isBuying flag stops overlapping requests and is cleared only once the server
 * answers. A failed upgrade is reported to the callback as Deferred.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.IAP;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using UnityEngine;
using QuizCore.Webservice.Interfaces;
using Object = System.Object;

public class BuyPremiumCommand : BuyInGameProductCommand
{
    private bool _isBuying;

    public BuyPremiumCommand(ShopItem item) : base(item)
    {
    }

    public override void Buy(BuyDetails details, Action<Evolution.Interfaces.PurchaseResult> callback = null)
    {
        // A second Buy made while a request is pending returns at once, and its callback is never
        // called.
        if (_isBuying)
        {
            return;
        }

        _isBuying = true;
        var userAuth = Singleton<WebserviceLocator>.Instance.GetService<IUserAuthorization>();
        userAuth.UpgradeToPremium(details.RecipientId, wasSuccessful =>
        {
            // When the recipient is another user, the purchase is also passed to the in-app
            // purchases service as a gift. Buying for oneself skips this step.
            if (wasSuccessful && details.RecipientId != userAuth.User.UserId)
            {
                var buyProductService = Singleton<WebserviceLocator>.Instance.GetService<IInAppPurchasesService>();
                buyProductService.BuyProductForFriend(details);
            }
            if (callback != null)
            {
                callback(wasSuccessful ? Evolution.Interfaces.PurchaseResult.Success : Evolution.Interfaces.PurchaseResult.Deferred);
            }
            _isBuying = false;
        });
    }
}
