using System;
using Evolution.Common;
using Evolution.IAP;
using Evolution.Interfaces;
using Evolution.Webservice;
using QuizCore.Webservice.Interfaces;

/// <summary>
/// Buys a plain shop item. The caller checks and books the credits and sets the owned flag; a
/// gift for another player is booked on the server, which unlocks it for the recipient.
/// </summary>
public class BuyWithCreditsCommand : BuyInGameProductCommand
{
    public BuyWithCreditsCommand(ShopItem item) : base(item)
    {
    }

    public override void Buy(BuyDetails details, Action<PurchaseResult> callback = null)
    {
        if (details.RecipientId == details.BuyerId)
        {
            if (callback != null) callback(PurchaseResult.Success);
            return;
        }

        ServiceLocator<WebserviceLocator>.Instance.GetService<IInAppPurchasesService>().BuyProductForFriend(details, ok =>
        {
            if (callback != null) callback(ok ? PurchaseResult.Success : PurchaseResult.Fail);
        });
    }
}
