/*
 * Fills the shop's scroll content once, when the component wakes. New items come first, then
 * standard items, then coming-soon items, each instantiated from a prefab and parented under
 * ContentContainer. Purchasable entries get an IAPViewController with the identifier, the new flag
 * and a sprite loaded from Resources at "Shop/tex_" plus the item Id. Coming-soon entries get a
 * localized title keyed by Id plus "Title" and a sprite from the same path. Within each
 * purchasable group, a flexible spacer is placed between neighbouring entries.
 */
using Evolution;
using Evolution.Common;
using Evolution.IAP;
using UnityEngine;
using UnityEngine.UI;

public class ShopPopulator : MonoBehaviour
{
    public GameObject ShopPrefab;
    public GameObject ComingSoonPrefab;
    public IAPIdentifier[] NewItems;
    public IAPIdentifier[] StandardItems;
    public IAPIdentifier[] ComingSoonItems;
    public Transform ContentContainer;

    private ILocalization _loc;

    private void Awake()
    {
        // Must be fetched before the items are created, because CreateComingSoonItems reads _loc.
        _loc = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();

        CreateItems(NewItems, true);
        // Separate calls mean no spacer is added between the last new item and the first standard
        // item.
        CreateItems(StandardItems, false);
        CreateComingSoonItems(ComingSoonItems);
    }


    private void CreateItems(IAPIdentifier[] items, bool isNew)
    {
        for (var i = 0; i < items.Length; i++)
        {
            CreateItem(items[i], isNew);

            // Spacers go only between entries, never after the last one. For example, three items
            // give item, spacer, item, spacer, item.
            if (i != items.Length - 1)
                CreateEmpty();
        }
    }


    private void CreateComingSoonItems(IAPIdentifier[] items)
    {
        for (var i = 0; i < items.Length; i++)
        {
            var instance = Instantiate(ComingSoonPrefab);
            instance.transform.SetParent(ContentContainer, false);

            var viewController = instance.GetComponent<ShopComingSoonView>();
            viewController.Title = _loc.GetText(string.Format("{0}Title", items[i].Id));
            viewController.Thumbnail = Resources.Load<Sprite>("Shop/tex_" + items[i].Id);
        }
    }


    private void CreateItem(IAPIdentifier iapIdentifier, bool isNew)
    {
        var instance = Instantiate(ShopPrefab);
        instance.transform.SetParent(ContentContainer, false);
        var viewController = instance.GetComponent<IAPViewController>();

        viewController.IsNew = isNew;
        viewController.Identifier = iapIdentifier;
        viewController.Sprite = Resources.Load<Sprite>("Shop/tex_" + iapIdentifier.Id);
        // Init is called only after IsNew, Identifier and Sprite have all been assigned.
        viewController.Init();
    }

    private GameObject CreateEmpty()
    {
        var instance = new GameObject("Empty");
        instance.transform.SetParent(ContentContainer);
        var layoutElement = instance.AddComponent<LayoutElement>();
        // A flexibleWidth of 1 makes the spacer take a share of any surplus width in the parent
        // layout.
        layoutElement.flexibleWidth = 1;

        return instance;
    }
}
