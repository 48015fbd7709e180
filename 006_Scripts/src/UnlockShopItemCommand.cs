/*
 * Unlocks a shop item through the command the factory picks for it, then records the unlock in
 * local prefs.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.IAP;
using Evolution.Interfaces;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using UnityEngine;

public class UnlockShopItemCommand
{
    private readonly ShopItem _item;
    private readonly int _receiverId;
    private readonly BuyInGameCommandFactory _factory;

    public UnlockShopItemCommand(ShopItem item, int receiverId)
    {
        _item = item;
        _receiverId = receiverId;
        _factory = new BuyInGameCommandFactory();
    }

	public void Execute(Action callback = null)
	{
	    var command = _factory.Get(_item);
        // The same id is used as buyer and recipient. When the command reports its result, "1" is
        // stored under the item id in the IAP prefs group and the optional callback runs.
        command.Buy(new BuyDetails {BuyerId = _receiverId, ProductId = _item.Id, RecipientId = _receiverId}, delegate(PurchaseResult result)
        {
            var playerPrefs = ServiceContainer.Instance.GetService<IPlayerPrefs>();
            playerPrefs.Set("IAP", _item.Id, "1");

            if (callback != null) callback();
        });
	    
	}
}
