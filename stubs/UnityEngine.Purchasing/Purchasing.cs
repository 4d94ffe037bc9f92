// Stand-in for the Unity IAP types the game uses: listener, controller, products, store IDs and results.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreExtension
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        UserCancelled
    }

    /// <summary>
    /// Empty here; Unity IAP defines reasons such as PurchasingUnavailable and NoProductsAvailable.
    /// </summary>
    public enum InitializationFailureReason
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    /// <summary>
    /// Store-specific ids of a product, as pairs of (id, store name).
    /// </summary>
    public class IDs : List<KeyValuePair<string, string>>
    {
        public void Add(string id, string store)
        {
            Add(new KeyValuePair<string, string>(id, store));
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// Adds a product; its store-specific id is the one given for this platform's store, else the id.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            var storeId = storeIDs?.FirstOrDefault(a => a.Value == UnityPurchasing.StoreName && !string.IsNullOrEmpty(a.Key)).Key;
            // The product type is ignored here, while Unity IAP keeps it in the definition.
            Definitions.Add(new ProductDefinition { id = id, storeSpecificId = storeId ?? id });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }

        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }

        /// <summary>
        /// Every product shows the same fixed price here; Unity IAP fills it from the store's
        /// metadata.
        /// </summary>
        public ProductMetadata metadata { get; } = new ProductMetadata { localizedPriceString = "$2.99" };

        public bool availableToPurchase
        {
            // Always true here; Unity IAP reports whether the store offers the product.
            get { return true; }
        }

        public bool hasReceipt
        {
            get { return receipt != null; }
        }

        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal List<Product> All { get; set; }

        public Product WithID(string id)
        {
            return All.FirstOrDefault(a => a.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }
}
