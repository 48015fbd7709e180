/*
 * Gates a click behind ownership of shop packs: if any required pack is recorded as bought, or the
 * check is skipped, CheckPassed is invoked; otherwise a popup lists the required packs and offers
 * to open the shop. Ownership is read only once, in Awake, from PlayerPrefs, so a purchase made
 * afterwards is not noticed until the component is created again.
 */
using Evolution;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using UnityEngine;
using UnityEngine.Events;

public class PreliminaryInAppCheck : MonoBehaviour, IClickable
{
    public bool SkipCheck;
    private bool _hasPassed;
    public ShopItem[] RequiredPacks;
    public UnityEvent CheckPassed;
    private ILocalization _localization;

    private void Awake()
    {
        _hasPassed = HasPack();
        _localization = Singleton<Evolution.ServiceContainer>.Instance.GetService<ILocalization>();
    }

    bool HasPack()
    {
        // A pack counts as owned when PlayerPrefs holds the string "1" under its Id; one owned
        // pack is enough, and an empty RequiredPacks never passes.
        foreach (var item in RequiredPacks)
        {
            var label = item.Id;

            if (PlayerPrefs.GetString(label, "0") == "1")
                return true;
        }

        return false;
    }

    void ShowShopPopup(string products)
    {
        var popupInfos = new System.Collections.Generic.Dictionary<PopupElements, string>
        {
            {PopupElements.Title, _localization.GetText("CouldNotProceedTitle")},
            {PopupElements.Description, string.Format("{0}\n{1}\n{2}", _localization.GetText("CouldNotProceedDesc"), products, _localization.GetText("GoToShopNow"))},
            {PopupElements.ConfirmButton, _localization.GetText("Yes")},
            {PopupElements.CancelButton, _localization.GetText("No")}
        };
        var popup = PopupFactory.Instance.Create(popupInfos, PopupElements.CancelButton | PopupElements.ConfirmButton | PopupElements.Description | PopupElements.Title, OnPopupResponseReceived);
        PopupRequest.Send(PopupPriority.High, popup, false);
    }

    private void OnPopupResponseReceived(PopupElements response)
    {
        if(response == PopupElements.ConfirmButton)
        {
            ScreenManager.Instance.ChangeScreen(Assets.Scripts.Types.UIScreen.Shop, false);
            PopupManager.Instance.Clear();
        }
    }

    private void GetRequiredProducts(System.Action<string> callback)
    {
        // Starts with a newline and adds one "- title" line per pack, which sets the list apart
        // from the surrounding description text in the popup.
        string productsName = "\n";
        foreach (var item in RequiredPacks)
        {
            productsName += "- " + _localization.GetText(item.TitleKey) + "\n";
        }

        if(callback != null)
            callback(productsName);
    }

    public void OnClick()
    {
        // When CheckPassed is null, even a passed or skipped check falls through to the shop
        // popup.
        if ((SkipCheck || _hasPassed) && CheckPassed != null)
        {
            CheckPassed.Invoke();
        }
        else
        {
            this.GetRequiredProducts(ShowShopPopup);
        }
    }
}
