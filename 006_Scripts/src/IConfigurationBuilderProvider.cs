using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Builds the store configuration (the products on sale) for the billing manager.
/// </summary>
public interface IConfigurationBuilderProvider
{
    ConfigurationBuilder GetConfigurationBuild(IPurchasingModule module);
}
