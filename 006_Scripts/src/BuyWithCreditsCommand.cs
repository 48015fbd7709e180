using System;
using Evolution.Common;
using Evolution.IAP;
using Evolution.Interfaces;
using Evolution.Webservice;
using QuizCore.Webservice.Interfaces;

/// <summary>
/// Buys a plain shop item. The caller checks and books the credits and sets the owned flag; a
/// regional pack for oneself, and a gift for another player, are booked on the server, which
/// unlocks a gift for the recipient.
/// </summary>
public class BuyWithCreditsCommand : BuyInGameProductCommand
{
    public BuyWithCreditsCommand(ShopItem item) : base(item)
    {
    }

    public override void Buy(BuyDetails details, Action<PurchaseResult> callback = null)
    {
        var purchases = ServiceLocator<WebserviceLocator>.Instance.GetService<IInAppPurchasesService>();
        Action<bool> answer = ok =>
        {
            if (callback != null) callback(ok ? PurchaseResult.Success : PurchaseResult.Fail);
        };
        var pack = new IAPIdentifier { Id = details.ProductId };

        if (details.RecipientId != details.BuyerId)
            purchases.BuyProductForFriend(details, answer);
        else if (BillingIdentifier.GetCategoryFromIdentifier(pack) != null)
            purchases.BuyRegionalPack(details.BuyerId, pack, answer);
        else if (callback != null)
            callback(PurchaseResult.Success);
    }
}
