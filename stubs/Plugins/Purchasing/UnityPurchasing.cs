// Stand-in for Unity IAP: a local store that lists the configured products and declines every purchase unless UnityPurchasing.Pays is set.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
    public interface IStoreConfiguration { }
    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public interface IMicrosoftConfiguration : IStoreConfiguration { bool useMockBillingSystem { get; set; } }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }
    public interface IAppleExtensions : IStoreExtension { void RegisterPurchaseDeferredListener(Action<Product> callback); }

    public class ConfigurationBuilder : IMicrosoftConfiguration, IGooglePlayConfiguration
    {
        public IPurchasingModule module { get; private set; }
        public List<ProductDefinition> products { get; } = new List<ProductDefinition>();
        public bool useMockBillingSystem { get; set; }
        public string publicKey { get; private set; }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder { module = first };
        public T Configure<T>() where T : IStoreConfiguration => (T)(object)this;
        public void SetPublicKey(string key) => publicKey = key;

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.All(p => p.id != id)) products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
        public string id { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString; localizedTitle = title; localizedDescription = description; isoCurrencyCode = currencyCode; this.localizedPrice = localizedPrice;
        }
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata) { this.definition = definition; this.metadata = metadata; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; internal set; } = true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt => receipt != null;
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public static class UnityPurchasing
    {
        public static bool Pays { get; set; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
            // Every product gets the same fixed metadata, a price of 0.99 USD with its id as title
            // and description, and stays available; Unity IAP fetches these from the store.
            var store = new LocalStore(listener, builder.products.Select(d =>
                new Product(d, new ProductMetadata("$0.99", d.id, d.id, "USD", 0.99m))).ToArray());
            // The listener is called before Initialize returns, whereas in Unity IAP
            // initialization completes asynchronously, after Initialize has returned.
            listener.OnInitialized(store, store);
        }

        class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener _listener;
            public LocalStore(IStoreListener listener, Product[] products) { _listener = listener; this.products = new ProductCollection(products); }
            public ProductCollection products { get; }
            public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;
            /// <summary>
            /// The callback is dropped, so no purchase is ever reported as deferred, unlike the
            /// real IAppleExtensions, which calls it when a purchase awaits approval.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase || !products.all.Contains(product)) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
                if (!Pays) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new { Store = "LocalStore", TransactionID = product.transactionID, Payload = product.definition.id });
                // The returned PurchaseProcessingResult is ignored. Unity IAP keeps a Pending
                // purchase and delivers it again until it is confirmed, which this stub never
                // does.
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
