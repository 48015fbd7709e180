/*
 * Popup that redeems a typed promo code through the promo code service. OnPromoCodeChanged keeps
 * the latest text, and Redeem sends it behind a loading popup. For an invalid or already used
 * code, both popups close and a message is shown. For a redeemed code, the returned product ids
 * are mapped to known shop items, unlocked one after another in a coroutine, and listed in a gifts
 * popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using Evolution.Webservice.RestModels;
using UnityEngine;
using UnityEngine.UI;
using Evolution.UI.Popup;

public class RedeemPromoCodeViewController : GenericPopup
{
  #region VariableDeclaration
  
  public ShopItem[] AllItems;
  
  public GameObject GiftsReceivedPopup;

  public InputField InputField;

  private string _code;

  private IPromoCodeService _promoCodeService;

  private ILocalization _localization;
  #endregion

  #region Methods

  private void Awake()
  {
    this._promoCodeService = ServiceLocator<WebserviceLocator>.Instance.GetService<IPromoCodeService>();
    this._localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
  }

  public void OnPromoCodeChanged(string code)
  {
    this._code = code;
  }

  
  public void Redeem()
  {
    // Verify the code
    
    
    if (string.IsNullOrEmpty(this._code))
      return;

    var loading = PopupFactory.Instance.CreateLoadingPopup(this._localization.GetText("PleaseWait"));
    PopupRequest.Send(PopupPriority.Highest, loading);
    this._promoCodeService.UseCode(this._code, delegate(GetPromoCodeResponse promoCodeResponse)
    {
      // The response value is cast to the enum; values other than the three handled ones reach the
      // default and throw.
      var response = (PromoCodeResponse)promoCodeResponse.PromoCodeResponse;
      switch (response)
      {
        case PromoCodeResponse.Invalid:
          this.Kill();
          loading.Kill();

          var invalidOptions = new Dictionary<PopupElements, string>
          {
            { PopupElements.Message, this._localization.GetText("InvalidPromoCodeDesc")},
            { PopupElements.PositiveButton, "Ok" },
          };
          var invalidCodePopup = PopupFactory.Instance.Create(invalidOptions, PopupElements.PositiveButton | PopupElements.Message);
          PopupRequest.Send(PopupPriority.Highest, invalidCodePopup);
          
          break;
        case PromoCodeResponse.Redeemed:
          var items = this.GetItemsFromResponse(promoCodeResponse.UnlockedProductIds);
          // The loading popup stays up until every unlock command has reported completion.
          Task.Create(this.UnlockItems(items, () =>
          {
            
            // Show bomb popup, and kill redeem popup
            loading.Kill();
            var popup = Instantiate(this.GiftsReceivedPopup); 
            
            // Here we show our sexy new items popup!
            var receivedPopupViewController = popup.GetComponent<ProductsReceivedPopupViewController>();
            // The instantiated popup is filled with the unlocked items and hidden before it is
            // queued at highest priority.
            receivedPopupViewController.Init(items);
            receivedPopupViewController.Hide();
  
            PopupRequest.Send(PopupPriority.Highest, receivedPopupViewController);
            
            // This redeem popup closes only after the gifts popup has been queued.
            this.Kill();
          }), true);
          
          
          break;
        case PromoCodeResponse.PromoCodeAlreadyUsed:
          this.Kill();
          loading.Kill();

          var alreadyUsedOptions = new Dictionary<PopupElements, string>
          {
            { PopupElements.Message, this._localization.GetText("PromoCodeAlreadyUsedDesc")},
            { PopupElements.PositiveButton, "Ok" },
          };
          var alreadyUsedPopup = PopupFactory.Instance.Create(alreadyUsedOptions, PopupElements.PositiveButton | PopupElements.Message);
          PopupRequest.Send(PopupPriority.Highest, alreadyUsedPopup);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    });
    
  }
  
  
  private ShopItem[] GetItemsFromResponse(IEnumerable<string> items)
  {
    var _temp = new List<ShopItem>();
      
    // Ids with no match in AllItems are dropped. The result keeps the id order and repeats an item
    // for a repeated id.
    foreach (var id in items)
    {
      // Copying the loop variable gives the lookup predicate its own id on each iteration.
      var tmp = id;
      var item = this.AllItems.Find(x => x.Id == tmp);
      if (item != null)
        _temp.Add(item);
    }
    
    return _temp.ToArray();  
  }
  
  private IEnumerator UnlockItems(IEnumerable<ShopItem> items, Action callback)
  {
    // The receiving user id is read once and used for every command.
    var receiverId = ServiceLocator<ServiceContainer>.Instance.GetService<IWebserviceManager>().UserId;
    Debug.Log("Unlocking items...");
    bool completed;
    foreach (var shopItem in items)
    {
      Debug.Log("Unlocking item " + shopItem.Id);
      var command = new UnlockShopItemCommand(shopItem, receiverId);
      completed = false;
      command.Execute(()=>
      {
        completed = true;
      });
      
      // The command's callback flips completed, and the coroutine yields one frame at a time until
      // then, so each unlock starts only after the previous one has finished.
      while (!completed)
        yield return null;
    }

    
    
    // With no items, the loop is skipped and the callback runs on the coroutine's first step.
    if (callback != null)
      callback();
  }

  #endregion
}
