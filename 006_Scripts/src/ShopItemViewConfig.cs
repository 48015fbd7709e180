/*
 * Asset holding the colors for bought and not-bought shop items, created from the "Shop/New Shop
 * Config" menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShopConfig", menuName = "Shop/New Shop Config")]
public class ShopItemViewConfig :ScriptableObject
{
    public Color Bought;
    public Color NotBought;
}
