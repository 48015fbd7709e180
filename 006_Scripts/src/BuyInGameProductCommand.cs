/*
 * Base for commands bound to one ShopItem; subclasses implement Buy from BuyDetails and may report
 * through an optional result callback.
 */
using System;
using Evolution.Common;
using Evolution.IAP;
using Evolution.Interfaces;
using Evolution.Webservice;

public abstract class BuyInGameProductCommand
{
    protected readonly ShopItem Item;

    protected BuyInGameProductCommand(ShopItem item)
    {
        Item = item;
    }

    public abstract void Buy(BuyDetails details, Action<PurchaseResult> callback = null);
}
