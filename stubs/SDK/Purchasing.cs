// Stand-in for Unity IAP (UnityEngine.Purchasing): plain, not the real store; purchases are declined unless a test calls StoreStandIn.ApproveNextPurchase().
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>(); }
    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }
    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }

    public class ProductDefinition
    {
        public string id, storeSpecificId;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool availableToPurchase;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly Store store = new Store();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public T Configure<T>() { return (T)(object)store; }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (store.products.WithID(id) != null) return this;
            store.products.all.Add(new Product
            {
                // Every product has the same plain price.
                definition = new ProductDefinition { id = id, storeSpecificId = id },
                metadata = new ProductMetadata { localizedPriceString = "1.00" },
                availableToPurchase = true
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            builder.store.listener = listener;
            SdkRunner.Later(() => listener.OnInitialized(builder.store, builder.store));
        }
    }

    // Stand-in-only control for tests: the next purchase is paid instead of declined.
    public static class StoreStandIn
    {
        internal static bool approveNext;

        static StoreStandIn() { Engine.OnReset += () => approveNext = false; }

        public static void ApproveNextPurchase() { approveNext = true; }
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
    {
        internal IStoreListener listener;
        readonly ProductCollection collection = new ProductCollection();

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(Product product)
        {
            string id = product.definition.id;
            Engine.Record("purchase " + id + " asked");
            if (StoreStandIn.approveNext)
            {
                StoreStandIn.approveNext = false;
                Engine.Record("purchase " + id + " paid");
                // The PurchaseProcessingResult returned here is ignored, so unlike Unity IAP a
                // Pending answer leaves nothing pending and the purchase is never delivered again.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() { return (T)(object)this; }

        public void SetPublicKey(string key) { }

        /// <summary>
        /// Only records and reports success. Unlike the Apple store, no earlier purchase is passed
        /// back to ProcessPurchase.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            Engine.Record("purchase restore done");
            callback(true);
        }
    }
}
