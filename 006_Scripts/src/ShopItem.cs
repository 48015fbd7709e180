using UnityEngine;

public enum ProductViewType
{
    Standard,
    ComingSoon
}

/// <summary>
/// A product bought with in-game credits. Its Id is the key of the owned flag ("1") in the "IAP"
/// player prefs.
/// </summary>
[CreateAssetMenu(fileName = "ShopItem", menuName = "Shop/New Shop Item")]
public class ShopItem : ScriptableObject
{
    public string Id;
    public string TitleKey;
    public string DescriptionKey;
    public Sprite Icon;
    public int Price;
    public ProductViewType ProductViewType;
}
