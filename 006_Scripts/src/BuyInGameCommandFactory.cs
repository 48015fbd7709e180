/// <summary>
/// Hands out the command that buys a shop item with in-game credits.
/// </summary>
public class BuyInGameCommandFactory
{
    public const string PremiumId = "Premium";

    public BuyInGameProductCommand Get(ShopItem item)
    {
        if (item.Id == PremiumId)
            return new BuyPremiumCommand(item);

        return new BuyWithCreditsCommand(item);
    }
}
