/*
 * Fetches pending in-app gifts and shows one popup per gifted product. Execute resolves the
 * services, skips the run if a fetch is still pending, and builds a localized message for each
 * gift. Dismissing a popup marks the gift received, stores it on the server and frees its product
 * for another popup. After a non-empty result the IAP player prefs are reloaded.
 */
using System.Collections.Generic;
using System.Text;
using Evolution;
using Evolution.Common;
using Evolution.IAP;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using Newtonsoft.Json;
using QuizCore.Webservice.Interfaces;
using UnityEngine;

public class CheckForNewGiftsCommand : Command
{
    private IKeyValueService _keyValueService;
    private IInAppPurchasesService _iapService;
    private bool _isExecuting;
    /// <summary>
    /// Product ids whose popup is still open. A second gift of the same product is skipped until
    /// the first popup is answered, even if it comes from another sender.
    /// </summary>
    private List<string> _currentlyShownGifts = new List<string>();
    private ILocalization _localization;

	public CheckForNewGiftsCommand()
	{		
	}

    private void Awake()
    {
        _keyValueService = WebserviceLocator.Instance.GetService<IKeyValueService>();
        _iapService = WebserviceLocator.Instance.GetService<IInAppPurchasesService>();
        _localization = ServiceContainer.Instance.GetService<ILocalization>();
    }

    public override void Execute()
    {
        // Services are resolved again on each call, before the re-entry guard.
        Awake();
        
        if (_isExecuting)
            return;

        _isExecuting = true;

        _iapService.GetGifts(delegate(List<InAppGift> gifts)
        {
            foreach (var gift in gifts)
            {
                CreatePopup(gift);
            }

            // Cleared inside the callback, so overlapping Execute calls are ignored until the gift
            // list arrives.
            _isExecuting = false;
            
            if (gifts.Count > 0)
            {
                ServiceContainer.Instance.GetService<IPlayerPrefs>().GetAll("IAP", null);
            }
        });
    }

    private void CreatePopup(InAppGift gift)
    {
        if (_currentlyShownGifts.Contains(gift.Product))
            return;

        var sb = new StringBuilder();
        sb.AppendLine(string.Format(_localization.GetText("GiftedItem"), gift.From, _localization.GetText(string.Format("IAP{0}Title", gift.Product))));
        sb.AppendLine();
        sb.AppendLine(_localization.GetText(string.Format("IAP{0}Desc", gift.Product)));

        _currentlyShownGifts.Add(gift.Product);

        var texts = new Dictionary<PopupElements, string>
        {
            { PopupElements.Title, _localization.GetText("GiftReceived") },
            { PopupElements.Description, sb.ToString() },
            { PopupElements.OkButton, _localization.GetText("Ok") }
        };

        var popup = MonoSingleton<PopupFactory>.Instance.Create(texts, PopupElements.Title | PopupElements.Description | PopupElements.OkButton, (response) =>
        {
            // The key joins sender and product; for example, sender 42 and product Hat give
            // "42_Hat". The gift is saved as JSON in the Gifts group with Received set.
            var key = string.Format("{0}_{1}", gift.SenderId, gift.Product);
            gift.Received = true;
            _keyValueService.SetValue(key, JsonConvert.SerializeObject(gift), "Gifts", true, null);
            _currentlyShownGifts.Remove(gift.Product);
        });

        PopupRequest.Send(PopupPriority.Medium, popup);
    }
}
