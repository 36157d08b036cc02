// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that reports the products and answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    /// <summary>What the store tells of a product; the store here has no catalogue, so no price.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true here, while Unity IAP sets it from what the store reports for the product.
        /// </summary>
        public bool availableToPurchase { get; internal set; } = true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    /// <summary>
    /// Empty here, while Unity IAP's IExtensionProvider offers GetExtension for reaching
    /// store-specific extensions.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules passed in are ignored here, while in Unity IAP they choose the store
            // that purchases go through.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (Products.All(p => p.id != id)) Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static readonly List<Action> Due = new List<Action>();
        private static int _paidPurchases;

        static UnityPurchasing()
        {
            Engine.Resetting += () =>
            {
                Due.Clear();
                _paidPurchases = 0;
            };
        }

        /// <summary>Reports the builder's products to the listener's OnInitialized in the next frame.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.Products.Select(d => new Product(d)).ToArray());
            // OnInitializeFailed is never called here, while Unity IAP calls it when the store
            // can't be reached or set up.
            Later(() => listener.OnInitialized(store, store));
        }

        /// <summary>
        /// Not a Unity member, for tests only: the next purchase started is paid. No setting, file
        /// or date does this; without this call every purchase fails as unpaid.
        /// </summary>
        public static void PayNextPurchase()
        {
            Hook();
            _paidPurchases++;
        }

        internal static bool TakePaid()
        {
            if (_paidPurchases == 0) return false;
            _paidPurchases--;
            return true;
        }

        internal static void Later(Action action)
        {
            Hook();
            Due.Add(action);
        }

        private static void Hook()
        {
            Engine.Updating -= Tick;
            Engine.Updating += Tick;
        }

        private static void Tick()
        {
            Action[] now = Due.ToArray();
            Due.Clear();
            foreach (Action a in now) a();
        }

        private sealed class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;
            private readonly List<Product> _pending = new List<Product>();

            public ProductCollection products { get; }

            public Store(IStoreListener listener, Product[] all)
            {
                _listener = listener;
                products = new ProductCollection(all);
            }

            /// <summary>Fails as unpaid in the next frame, unless a test paid for it (PayNextPurchase).</summary>
            public void InitiatePurchase(Product product, string payload)
            {
                if (product == null || !TakePaid())
                {
                    Later(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                product.receipt = Receipt(product, payload);
                Later(() =>
                {
                    Debug.Log($"Purchasing: {product.definition.id} paid, transaction {product.transactionID}");
                    // A Pending answer is only kept for ConfirmPendingPurchase. Unlike Unity IAP,
                    // nothing here hands an unconfirmed purchase to ProcessPurchase again on a
                    // later start.
                    if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending) _pending.Add(product);
                });
            }

            public void ConfirmPendingPurchase(Product product)
            {
                if (_pending.Remove(product)) Debug.Log($"Purchasing: {product.definition.id} confirmed, transaction {product.transactionID}");
            }

            /// <summary>A Google Play receipt in Unity IAP's wrapping; unsigned, as nothing here can sign it.</summary>
            private static string Receipt(Product product, string payload)
            {
                string json = JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    { "orderId", product.transactionID },
                    { "packageName", Application.identifier },
                    { "productId", product.definition.id },
                    { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                    { "purchaseState", 0 },
                    { "developerPayload", payload ?? "" },
                    { "purchaseToken", product.transactionID }
                });
                string inner = JsonConvert.SerializeObject(new Dictionary<string, string> { { "json", json }, { "signature", "" } });
                return JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "Store", "GooglePlay" }, { "TransactionID", product.transactionID }, { "Payload", inner }
                });
            }
        }
    }
}
