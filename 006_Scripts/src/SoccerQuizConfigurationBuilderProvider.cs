/*
 * Builds the Unity IAP configuration for a purchasing module. It turns on the mock billing system
 * for the Microsoft store, sets the Google Play public key and registers each BillingIdentifier
 * SKU as a consumable product.
 */
using Evolution.IAP;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

internal class SoccerQuizConfigurationBuilderProvider : IConfigurationBuilderProvider
{
    public ConfigurationBuilder GetConfigurationBuild(IPurchasingModule module)
    {
        var builder = ConfigurationBuilder.Instance(module);
        builder.Configure<IMicrosoftConfiguration>().useMockBillingSystem = true;
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

        foreach (var identifier in BillingIdentifier.All)
        {
            builder.AddProduct(identifier.Sku, ProductType.Consumable);
        }

        return builder;
    }
}
