// Stand-in for Unity IAP (a billing service, not rebuilt): it initialises with the products asked
// for, and every purchase answers unpaid. Only a test's own call to PayForTest makes one pay.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, PaymentDeclined, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }

        public override string ToString()
        {
            return definition.id;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product
            {
                definition = new ProductDefinition { id = id, type = type },
                metadata = new ProductMetadata { localizedPriceString = "0.99" },
                availableToPurchase = true
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private class Store : IStoreController, IExtensionProvider
        {
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("[store] purchase asked: " + product + ", answered unpaid");
                Host.Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }

        private static IStoreListener listener;
        private static Store store;

        internal static void ResetStandIn()
        {
            listener = null;
            store = null;
        }

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            store = new Store { products = new ProductCollection { all = builder.products.ToArray() } };
            Debug.Log("[store] initialised with " + builder.products.Count + " product(s)");
            // This answers inside Initialize, where Unity IAP calls OnInitialized later, once the
            // store has replied.
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// For tests only: the store reports the product as paid.
        /// </summary>
        public static void PayForTest(string productId)
        {
            foreach (Product p in store.products.all)
            {
                if (p.definition.id == productId)
                {
                    // The returned result is not read, so a Pending answer is never delivered
                    // again, unlike Unity IAP, which holds a pending purchase until
                    // ConfirmPendingPurchase.
                    listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
                }
            }
        }
    }
}
