/*
 * Shop entry for a product that cannot be bought yet. Init copies the icon, text keys and price
 * text from the shop item. A click shows an alert whose header joins the localized coming-soon
 * title and the product title as "title (product)", above the localized description.
 */
using Assets.Scripts.Misc;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Contents = System.Collections.Generic.Dictionary<Evolution.UI.Popup.PopupElements, string>;

public class ComingSoonViewController : ProductViewController {
	public override void Init(ShopItem item)
	{
		Icon     = item.Icon;
		TitleKey = item.TitleKey;
		DescKey  = item.DescriptionKey;
		Price    = item.Price.ToString();
	}

	public override void OnClick()
	{
		var localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
		var data = new Contents
		           {
			           {PopupElements.HEADER, string.Format("{0} ({1})", localization.GetText("ComingSoonTitle"), localization.GetText(TitleKey))},
			           {PopupElements.DESCRIPTION, localization.GetText(DescKey)},
			           {PopupElements.OK_LABEL, localization.GetText("Ok")}
		           };
			var popup = MonoSingleton<PopupFactory>.Instance.Create(data, PopupElements.DESCRIPTION | PopupElements.HEADER | PopupElements.OK);
			PopupRequest.Send(PopupPriority.ALERT, popup);
	}
}
