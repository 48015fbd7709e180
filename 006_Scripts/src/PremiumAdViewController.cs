/*
 * Drives a timed premium offer: the decline button is locked for DisplayTime seconds while its
 * label counts down, and either declining after that or buying the product moves to the in-game
 * screen.
 */
using Assets.Scripts.Types;
using Evolution;
using Evolution.Common;
using UnityEngine;

public class PremiumAdViewController : MonoBehaviour
{
    public float DisplayTime = 5f;
    [HideInInspector]
    public string DeclineButtonText;
    public int Price;

    private ILocalization _localization;

	private void Awake()
	{
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    private void Start()
	{
		// Reuses the item already set on the sibling ProductViewController and subscribes to its
		// purchase event, so a successful buy leaves the screen.
		var productViewController = GetComponent<ProductViewController>();
        productViewController.Init(productViewController.Item);
        productViewController.ItemBought += OnItemBought;

        var item = productViewController.Item;
        Price = item.Price;
    }

    private void OnItemBought(ShopItem item)
    {
        ScreenManager.Instance.ChangeScreen(UIScreen.InGame, true);
    }

    void Update()
    {
        if (DisplayTime > 0f)
        {
            DisplayTime -= Time.deltaTime;
            // The shown seconds are clamped to at least 1, so 3.7 s reads "(3)" and 0.4 s reads
            // "(1)" rather than "(0)".
            DeclineButtonText = string.Format("{0} ({1})", _localization.GetText("NoThanks"), (int)Mathf.Clamp(DisplayTime, 1f, DisplayTime));
        }
        else
        {
            DeclineButtonText = _localization.GetText("NoThanks");
        }
    }

    public void OnDeclineButtonClicked()
    {
        // Clicks are ignored until the countdown has run out.
        if (DisplayTime > 0f)
        {
            return;
        }

        ScreenManager.Instance.ChangeScreen(UIScreen.InGame, true);
    }
}
