/*
 * Instantiates the prefab that matches a ShopItem's ProductViewType and initializes that prefab's
 * controller with the item: ProductViewController for Standard, ComingSoonViewController for
 * ComingSoon. The caller receives an unparented instance and must place it. Any other type throws.
 */
using System;
using UnityEngine;

public class ProductViewFactory : MonoBehaviour
{
    public GameObject ComingSoon;
    public GameObject Standard;

    public GameObject Get(ShopItem item)
    {
        switch (item.ProductViewType)
        {
            case ProductViewType.Standard:
                GameObject standard = Instantiate(Standard);
                ProductViewController productStandardController = standard.GetComponent<ProductViewController>();
                productStandardController.Init(item);

                return standard;
            case ProductViewType.ComingSoon:
                GameObject comingSoon = Instantiate(ComingSoon);
                ComingSoonViewController productComingSoonController = comingSoon.GetComponent<ComingSoonViewController>();
                productComingSoonController.Init(item);

                return comingSoon;
            default:
                throw new ArgumentOutOfRangeException("item");
        }
    }
}
