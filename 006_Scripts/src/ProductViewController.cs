/*
 * Shows one shop item and handles buying it with in-game credits. Init copies the item's display
 * data and reads its purchased flag; OnClick either opens a buy popup for priced items or an
 * information popup for free ones. The buy popup calls back into OnBuyItem, which checks the
 * stored credit balance, runs a buy command behind a loading popup, and on success deducts the
 * price, marks the item bought for self-purchases and raises ItemBought.
 */
using System;
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using Evolution.IAP;
using UnityEngine;

public class ProductViewController : MonoBehaviour
{
    /// <summary>
    /// Player-prefs key under which the credit balance is stored as a string.
    /// </summary>
    private const string Key = "InGameMoney";

    public GameObject PopupPrefab;
    public ShopItem Item;
    public ShopItemViewConfig Config;

    public GameObject InsufficientCreditsPopup; 

    [HideInInspector] public Sprite Icon;
    [HideInInspector] public string TitleKey;
    [HideInInspector] public string DescKey;
    [HideInInspector] public string Price;
    
    public bool IsNew;
    public bool HasBeenPurchased;
    public Color Tint;

    public event Action<ShopItem> ItemBought;

    public virtual void Init(ShopItem item)
    {
        Item = item;
        Icon = Item.Icon;
        TitleKey = Item.TitleKey;
        DescKey = Item.DescriptionKey;
        Price = Item.Price.ToString();

        // An item counts as purchased only when its id is stored with the value "1"; any other or
        // missing value means not bought.
        HasBeenPurchased = UnityEngine.PlayerPrefs.GetString(Item.Id, "0") == "1";
        Tint = HasBeenPurchased ? Config.Bought : Config.NotBought;
	}

    public virtual void OnClick()
    {
        // Items with a price above zero go through the buy popup; anything else only shows a
        // title, description and OK button.
        if (Item.Price > 0)
        {
            var popup = Instantiate(PopupPrefab);
            var productPopupViewController = popup.GetComponent<BuyProductViewController>();
            // The popup is hidden before being handed to PopupRequest.
            productPopupViewController.Hide();
            productPopupViewController.Init(Item.Id, Item.TitleKey, Item.DescriptionKey);
            productPopupViewController.OnBuy += OnBuyItem;
            PopupRequest.Send(PopupPriority.Immediate, productPopupViewController);
        }
        else
        {
            var localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
            var texts = new Dictionary<PopupElements, string>()
            {
                {PopupElements.HEADER, localization.GetText(Item.TitleKey)},
                {PopupElements.TEXT, localization.GetText(Item.DescriptionKey)},
                {PopupElements.OK_BUTTON, localization.GetText("Ok")}
            };

            var popup = PopupFactory.Instance.Create(texts, PopupElements.HEADER | PopupElements.TEXT | PopupElements.OK_BUTTON);

            PopupRequest.Send(PopupPriority.Immediate, popup);
        }
    }

    private bool HasEnoughCredits(out int missingCredits)
    {
        var playerPrefs = ServiceLocator<ServiceContainer>.Instance.GetService<IPlayerPrefs>();
        var credits = Convert.ToInt32(playerPrefs.Get(Key, "0"));
		// With 30 credits and a price of 50, the difference is -20, so this is false and
		// missingCredits becomes 20.
		var hasEnoug = (credits - Item.Price) >= 0;
		missingCredits = hasEnoug ? 0 : Mathf.Abs(credits - Item.Price);
        return hasEnoug;
    }

    private void OnBuyItem(User recipient)
	{		
		var localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();

		var userAuth = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>();
        var buyDetails = new BuyDetails()
        {
            BuyerId = userAuth.User.UserId,
            ProductId = Item.Id,
            RecipientId = recipient.UserId
		};

		var missingCredits = 0;
		var hasEnoughCredits = HasEnoughCredits(out missingCredits);
		// The credit check happens before any loading popup or command, so a short balance only
		// shows the insufficient-credits popup with the price and the shortfall.
		if (!hasEnoughCredits)
		{
			var insufficientPopup = Instantiate(InsufficientCreditsPopup);
			var insufficientPopupComponent = insufficientPopup.GetComponent<InsufficientCreditsPopupViewController>();
			insufficientPopupComponent.Init(Item.Price, missingCredits);
			insufficientPopupComponent.Hide();
			PopupRequest.Send(PopupPriority.Immediate, insufficientPopupComponent);

			return;
		}

        var popup = PopupFactory.Instance.CreateLoadingPopup(localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.Immediate, popup);

		var commandFactory = new BuyInGameCommandFactory();
		// The factory picks the buy command that fits this item.
		var command = commandFactory.Get (Item);
		command.Buy(buyDetails, result =>
        {
			switch (result)
			{
				case PurchaseResult.Successfull:
				    var playerPrefs = ServiceLocator<ServiceContainer>.Instance.GetService<IPlayerPrefs>();
					var credits = Convert.ToInt32(playerPrefs.Get(Key, "0"));
					// Reads the balance again at completion time and stores the reduced value back
					// as a string.
					playerPrefs.Set("PLAYERPREFS", Key, (credits - Item.Price).ToString());
                    // When buyer and recipient differ the item is a gift, so it is not marked as
                    // owned by the buyer.
                    if (buyDetails.BuyerId == buyDetails.RecipientId)
				    {
						playerPrefs.Set("IAP", Item.Id, "1");
                        Tint = Config.Bought;
                        HasBeenPurchased = true;
				    }

                    if (ItemBought != null)
                    {
                        ItemBought(Item);
                    }
					break;

				default:
					Debug.LogError("Failed to buy product : " + Item.Id);
					break;
			}

            // The loading popup is closed on success and on failure alike.
            popup.Kill(null);
		});
	}
}
