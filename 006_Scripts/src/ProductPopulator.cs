/*
 * On Awake fills ContentHolder with one factory-made view per ShopItem, separated by
 * flexible-width spacers. With fewer than three items, a trailing spacer and a dummy of DummySize
 * are added after the last view to pad the layout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProductPopulator : MonoBehaviour
{
    public ProductViewFactory Factory;

    public Transform ContentHolder;

    public List<ShopItem> ShopItems;

    public GameObject Prefab;

    public Vector2 DummySize;
    
    private void Awake()
    {
        
        
        for (int i = 0; i < ShopItems.Count; i++)
        {
            GameObject productView = Factory.Get(ShopItems[i]);
            productView.transform.SetParent(ContentHolder, false);

            // With 2 items the result is: view, spacer, view, spacer, dummy. With 3 items it is:
            // view, spacer, view, spacer, view.
            if (i != ShopItems.Count - 1)
            {
                CreateEmpty();
            }

            if (ShopItems.Count < 3)
            {
                if (i == ShopItems.Count - 1)
                {
                    CreateEmpty();
                    CreateDummy();
                }
            }
        }
    }

    private GameObject CreateEmpty()
    {
        GameObject emptyGameObj = new GameObject("Empty");
        emptyGameObj.transform.SetParent(ContentHolder);
        var layoutElement = emptyGameObj.AddComponent<LayoutElement>();
        // A flexibleWidth of 1 makes the spacers share the leftover width equally inside the
        // layout group.
        layoutElement.flexibleWidth = 1f;
        return emptyGameObj;
    }

    private void CreateDummy()
    {
        GameObject dummyGameObj = new GameObject("Dummy");
        dummyGameObj.transform.SetParent(ContentHolder);
        var layoutElement = dummyGameObj.AddComponent<LayoutElement>();
        layoutElement.preferredHeight = DummySize.y;
        layoutElement.preferredWidth = DummySize.x;
    }
}
