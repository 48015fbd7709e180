/*
 * Drives one in-app purchase offer. Init fetches the billing and localization services, asks the
 * billing service for the product's store title, price and description, and picks a purchase
 * command based on the product identifier. Buy then shows a yes/no confirmation popup built from
 * those texts and runs the chosen command on yes. Init has to run before Buy, because Buy relies
 * on the localization service and the command that Init sets up.
 */
using System.Text.RegularExpressions;
using Evolution;
using Evolution.Common;
using Evolution.IAP;
using Evolution.Interfaces;
using Evolution.UI;
using Evolution.UI.Popup;
using Evolution.Webservice;
using UnityEngine;
using UnityEngine.UI;

public class IAPViewController : MonoBehaviour
{
    private ILocalization _localization;
    private IPopup _purchaseInProgressPopup;
    public GameObject PopupPrefab;
    public int Amount;
    public IAPIdentifier Identifier;

    private IBillingService _billingService;

    //data - UI
    public bool AlreadyBought = true;
    public string Description = string.Empty;
    public bool IsNew = true;
    public string Name = string.Empty;
    public string Price = string.Empty;
    public Sprite Sprite;


    public PurchaseCommand ShopCommand { get; private set; }

    public bool BuyingInProgress { get; set; }

    // Use this for initialization
    public void Init()
    {
        _billingService = ServiceLocator<ServiceContainer>.Instance.GetService<IBillingService>();

        _localization =
            ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();

        try
        {
            // The callback fills the display fields. The try block only catches exceptions thrown
            // by the call itself; a failure just logs a warning, and the command is still created
            // afterwards.
            _billingService.GetProductInfo(Identifier.Sku, (ProductInfo x) =>
            {
                Name = x.Title;
                // Is done for android because Google Play always adds the app name in parentheses to the product titles
                if (Application.platform == RuntimePlatform.Android)
                {
                    // The pattern removes each parenthesized part together with one optional space
                    // before it, so a title like "Coins (Some App)" becomes "Coins".
                    Name = Regex.Replace(Name, " ?\\(.*?\\)", string.Empty);
                }

                Price = x.Price;
                Description = x.Description;
            });
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning("Failed to load Productdata in Awake");
        }
        CreateCommand();
    }

    private void CreateCommand()
    {
        // Each known money pack maps to a fixed in-game amount: small 100, medium 250, large 500.
        // Any other identifier only logs a warning and leaves ShopCommand unset.
        if (Identifier.Equals(BillingIdentifier.SmallMoneyPack))
        {
            ShopCommand = new BuyInGameMoneyCommand(Identifier, 100);
        }
        else if (Identifier.Equals(BillingIdentifier.MediumMoneyPack))
        {
            ShopCommand = new BuyInGameMoneyCommand(Identifier, 250);
        }
        else if (Identifier.Equals(BillingIdentifier.LargeMoneyPack))
        {
            ShopCommand = new BuyInGameMoneyCommand(Identifier, 500);
        }
        else
        {
            Debug.LogWarning("Purchase command does not exist!");
        }
    }

    public void Buy()
    {
        if (BuyingInProgress)
        {
            return;
        }

        // The popup message is the product description, then a blank line, then the localized
        // purchase prompt.
        System.Text.StringBuilder builder = new System.Text.StringBuilder()
            .AppendLine(Description)
            .AppendLine()
            .AppendLine(_localization.GetText("PurchaseItemDesc"));

        var popupContent = new System.Collections.Generic.Dictionary<PopupElements, string>
        {
            { PopupElements.Title, Name },
            { PopupElements.Message , builder.ToString() },
            { PopupElements.Button, _localization.GetText("Yes")},
            { PopupElements.Button1, _localization.GetText("No") }
        };
        // Only the Yes button (PopupElements.Button) starts the purchase; No or any other response
        // does nothing here.
        var popup = MonoSingleton<PopupFactory>.Instance.Create(popupContent, PopupElements.Title | PopupElements.Message | PopupElements.Button | PopupElements.Button1, (PopupElements popupResponse) =>
        {
            if (popupResponse == PopupElements.Button)
            {
                ShopCommand.Buy(null);
            }
        });

        PopupRequest.Send(PopupPriority.Highest, popup);
    }
}
