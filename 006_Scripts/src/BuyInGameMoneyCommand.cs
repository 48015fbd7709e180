/*
 * Sells a store product for in-game money and credits a fixed amount when the store reports
 * success. Buy shows a loading popup and waits for a key-value lookup before it hands the SKU to
 * the billing service. The billing callback sorts the result, clears the in-progress flag and
 * passes the result to the caller. On success the amount is added on the server and player prefs
 * are reloaded before the loading popup closes.
 */
using System;
using Evolution;
using Evolution.IAP;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Enums;
using Evolution.Webservice.Interfaces;
using UnityEngine;

public class BuyInGameMoneyCommand : PurchaseCommand
{
    public readonly IAPIdentifier Identifier;

    private readonly int _amount;
    private readonly IBillingService _billingService;
    private readonly IKeyValueService _keyValueService;
    
    /// <summary>
    /// Guards Buy against re-entry. It is set before any async work and cleared only inside the
    /// billing callback, so a second call while the store is open is ignored.
    /// </summary>
    private bool _purchaseInProgress = false;
    private IPopup _loadingPopup;

    private ILocalization _localization;

    public BuyInGameMoneyCommand(IAPIdentifier identifier, int amount)
    {
        Identifier = identifier;
        _amount = amount;
        _billingService = ServiceContainer.Instance.GetService<IBillingService>();
        _keyValueService = WebserviceLocator.Instance.GetService<IKeyValueService>();
        _localization = ServiceContainer.Instance.GetService<ILocalization>();
    }

    public override void Buy(Action<PurchaseResult> onPurchaseResultReceived)
    {
        if (_purchaseInProgress)
            return;
        _purchaseInProgress = true;

        _loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.High, _loadingPopup);

        // The billing request starts only inside this callback, so the purchase waits for the
        // key-value service to answer.
        _keyValueService.GetValue("TEST", "TEST", delegate (string s)
        {
            _billingService.BuyProduct(Identifier.Sku, delegate(PurchaseResult result)
            {
                switch (result)
                {
                    case PurchaseResult.Success:
                        OnPurchaseSucceeded();
                        break;
                    // An already owned product takes the failure path: the popup closes and
                    // nothing is credited.
                    case PurchaseResult.AlreadyOwned:
                        OnPurchaseFailed();
                        break;
                    default:
                        if (_loadingPopup != null) _loadingPopup.Kill();

                        Debug.Log("Purchase failed: State: " + result);
                        break;
                }

                // Cleared before the credit in OnPurchaseSucceeded has finished, so the caller is
                // notified while that server call may still be running.
                _purchaseInProgress = false;
                OnPurchaseResultReceived(result, onPurchaseResultReceived);
            });
        });
    }

    private void OnPurchaseSucceeded()
    {
        Debug.Log("Purchase succeeded!");
        _keyValueService.AddValue("InGameMoney", "PLAYERPREFS", _amount, delegate(string r)
        {
            ServiceContainer.Instance.GetService<IPlayerPrefs>().GetAll("PLAYERPREFS", delegate
            {
                _loadingPopup.Kill();
            });
        });
    }

    private void OnPurchaseFailed()
    {
        Debug.Log("Failed to buy in game money!");
        if (_loadingPopup != null) _loadingPopup.Kill();
    }
}
