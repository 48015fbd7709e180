/*
 * Base for shop purchase commands: subclasses implement Execute and Dispose. IsForMe tells whether
 * a purchase's recipient is the signed-in user, and BuyForFriend hands a purchase for someone else
 * to the in-app purchase service.
 */
using System;
using Evolution.Common;
using Evolution.IAP;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using QuizCore.Webservice.Interfaces;
using UnityEngine;

public abstract class ShopCommand : IDisposable
{
    public BuyDetails BuyDetails { get; protected set; }

    public abstract void Execute(BuyDetails buyDetails, Action<Evolution.Interfaces.PurchaseResult> onPurchaseResultReceived);

    public abstract void Dispose();

    public bool IsForMe(BuyDetails details)
    {
        return ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>().User.UserId == details.RecipientId;
    }

    protected void BuyForFriend(BuyDetails details, Action<bool> callback = null)
    {
        ServiceLocator<WebserviceLocator>.Instance.GetService<IInAppPurchasesService>().BuyProductForFriend(details, callback);
    }
}
