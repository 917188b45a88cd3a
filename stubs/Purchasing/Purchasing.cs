// Stand-in for Unity IAP (UnityEngine.Purchasing; no app store here): products get prices from
// StandInStore's catalogue, initialization succeeds at once, and a purchase goes through only for a
// product a test marked paid (StandInStore.MarkPaid); every other purchase is declined as unpaid.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ProductUnavailable,
        PaymentDeclined,
        UserCancelled,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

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

    /// <summary>
    /// Has no members here, whereas Unity IAP's provider hands out store-specific extensions
    /// through GetExtension.
    /// </summary>
    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule Module = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return Module;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public ProductType type { get; }
    }

    /// <summary>
    /// Holds only the price string. Unity IAP's metadata also has the title, description, decimal
    /// price and ISO currency code from the store.
    /// </summary>
    public class ProductMetadata
    {
        public ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true here, whereas in Unity IAP it depends on whether the store actually offers
        /// the product.
        /// </summary>
        public bool availableToPurchase => true;
        /// <summary>
        /// True for any product marked paid, even before it has been bought, whereas Unity IAP's
        /// receipt comes from a completed purchase.
        /// </summary>
        public bool hasReceipt => StandInStore.IsPaid(definition.id);
    }

    public class ProductCollection
    {
        private readonly Product[] _all;

        internal ProductCollection(Product[] all)
        {
            _all = all;
        }

        public Product[] all => _all;

        public Product WithID(string id)
        {
            return _all.FirstOrDefault(x => x.definition.id == id);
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

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored, whereas Unity IAP chooses the store through the modules it
            // is given.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.RemoveAll(x => x.id == id);
            Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.Products
                .Select(x => new Product(x, new ProductMetadata(StandInStore.PriceOf(x.id)))).ToArray();
            var controller = new StoreController(listener, new ProductCollection(products));
            // Calls OnInitialized before Initialize returns, and it never calls
            // OnInitializeFailed. Unity IAP answers later, once the store replies, and can fail.
            listener.OnInitialized(controller, controller);
        }

        private class StoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener _listener;

            public StoreController(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (product == null)
                {
                    Debug.Log("[Store] purchase of an unknown product");
                    return;
                }
                if (StandInStore.IsPaid(product.definition.id))
                {
                    Debug.Log("[Store] purchase of " + product.definition.id + " paid");
                    // The Complete or Pending result is ignored and no ConfirmPendingPurchase
                    // exists here. Unity IAP keeps a Pending purchase open until it is confirmed.
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Debug.Log("[Store] purchase of " + product.definition.id + " declined (unpaid)");
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }
        }
    }

    /// <summary>
    /// The stand-in's own catalogue and paid marks (not Unity IAP API). Only tests mark products paid.
    /// </summary>
    public static class StandInStore
    {
        public const string DefaultPrice = "$0.99";

        private static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
        private static readonly HashSet<string> Paid = new HashSet<string>();

        public static void MarkPaid(string id)
        {
            Paid.Add(id);
        }

        public static bool IsPaid(string id)
        {
            return Paid.Contains(id);
        }

        public static string PriceOf(string id)
        {
            string price;
            return Prices.TryGetValue(id, out price) ? price : DefaultPrice;
        }

        public static void Reset()
        {
            Prices.Clear();
            Paid.Clear();
        }
    }
}
