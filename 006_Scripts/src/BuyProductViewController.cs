/*
 * Popup that offers a product either for the player or as a gift for a friend, and reports the
 * chosen recipient through OnBuy. Init reads the local purchase flag from PlayerPrefs and builds
 * the title and texts from localization keys. OnUserAction then either buys for the logged-in user
 * and closes, or sets up the friend list on first use and plays the tween to reveal it.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.Social;
using Evolution.UI.Popup;
using Evolution.UI.Tweening;
using Evolution.Webservice;
using Evolution.Webservice.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class BuyProductViewController : GenericPopup
{
	public bool HasBoughtProduct;
	public TweenBase Tweener;
	public BuyForFriendViewController FriendView;
    public string Title;
    public string BuyText;
	public string BuyForMeText;
    public Button BuyForMeButton;
    
    private ILocalization _localization;
	private string _identifier;
	private bool _initializedFriendView;
    private string _description;
    private string _productTitle;

    public event Action<User> OnBuy;
    
	public void Init(string identifier, string title, string desc)
	{
		_identifier = identifier;
		_localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
        // The product counts as bought only when PlayerPrefs holds "1" under its identifier, and a
        // missing key defaults to "0". A bought product disables buying for oneself, but gifting
        // stays open.
        HasBoughtProduct = PlayerPrefs.GetString(identifier, "0") == "1";
		BuyForMeButton.interactable = !HasBoughtProduct;
        _description = _localization.GetText(desc);
        _productTitle = _localization.GetText(title);

        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android, each parenthesised part and at most one space before it are removed. For
            // example, "Pack (Game)" becomes "Pack".
            _productTitle = Regex.Replace(_productTitle, " ?\\(.*?\\)" , string.Empty);
        }
        Title = string.Format("{0} ({1})", _localization.GetText("BuyProductTitle"), _productTitle);
        
        BuyText = !HasBoughtProduct 
                ? string.Format("{0}\n\n{1}", _description, _localization.GetText("PurchaseItemDesc"))
                : _description;
		BuyForMeText = HasBoughtProduct ? _localization.GetText("AlreadyBought") : _localization.GetText("BuyForMe");
	}

	public void OnUserAction(bool isForUser)
	{
		if (!isForUser)
		{
			// The friend view is set up only once, so repeated taps neither reload friends nor
			// subscribe the handler twice.
			if (!_initializedFriendView)
			{
				FriendView.Init(_identifier);
				FriendView.UserSelected += OnFriendSelected;
				_initializedFriendView = true;
			}
			
			Tweener.Play();
		}
		else
		{
			var user = ServiceLocator<WebserviceLocator>.Instance.GetService<IUserAuthorization>().User;
			Buy(user);
			Kill();
		}
	}

	private void Buy(User user)
	{
		var callback = OnBuy;
		if (callback != null)
		{
			callback(user);
		}
	}

	private void OnFriendSelected(User user)
	{
		Buy(user);
		Kill();
	}
}
