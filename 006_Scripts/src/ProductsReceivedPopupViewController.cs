/*
 * Fills a popup's grid with one product view per received shop item, each initialised from its
 * item.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProductsReceivedPopupViewController : GenericPopup
{
    public GameObject Prefab;
    public Transform Grid;

    public void Init(IEnumerable<ShopItem> items)
    {
        // An empty sequence adds nothing to the grid.
        foreach (var item in items)
        {
            var product = Instantiate(Prefab);
            var producViewController = product.GetComponent<ProductViewController>();
            producViewController.Init(item);
            // Passing false keeps the prefab's local layout values rather than keeping its world
            // position under the grid.
            product.transform.SetParent(Grid, false);
        }                                                         
    }
}   
