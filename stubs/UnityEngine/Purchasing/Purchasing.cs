// Stand-in for UnityEngine.Purchasing (Unity IAP): a store that lists the products the game
// configures and answers every purchase as unpaid, unless a test's own call sets StoreStandIn.Pays.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum PurchaseProcessingResult { Complete }

    /// <summary>What the store shows of a product.</summary>
    public class ProductMetadata
    {
        public ProductMetadata(string priceString)
        {
            localizedPriceString = priceString;
        }

        public string localizedPriceString { get; private set; }
    }

    /// <summary>The id and kind of a product.</summary>
    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }

        public ProductType type { get; private set; }
    }

    /// <summary>A product of the store.</summary>
    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }
    }

    /// <summary>The store's products, looked up by id.</summary>
    public class ProductCollection
    {
        private readonly List<Product> _all = new List<Product>();

        public Product WithID(string id)
        {
            return _all.Find(p => p.definition.id == id);
        }

        internal void Add(Product product)
        {
            _all.Add(product);
        }
    }

    /// <summary>A paid purchase handed to the game.</summary>
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    /// <summary>The game's side of the store: told when the store is ready and how each purchase ends.</summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    /// <summary>The store, once ready.</summary>
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    /// <summary>Platform-specific store extensions; the stand-in has none.</summary>
    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    /// <summary>The module that picks the platform's store.</summary>
    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    /// <summary>The list of products the game sells.</summary>
    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    /// <summary>Starts the store.</summary>
    public static class UnityPurchasing
    {
        /// <summary>Opens the store with the configured products and tells the listener at once.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder._products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            StoreStandIn store = new StoreStandIn(listener);
            foreach (ProductDefinition definition in builder._products)
            {
                string price;
                StoreStandIn.Prices.TryGetValue(definition.id, out price);
                store.products.Add(new Product(definition, new ProductMetadata(price ?? string.Empty)));
            }
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store as the host plays it: products are listed at the prices in Prices (empty when not
    /// listed), and a purchase fails as declined unless Pays is set, which only tests do.
    /// </summary>
    public class StoreStandIn : IStoreController, IExtensionProvider
    {
        /// <summary>Whether purchases are paid; false unless a test sets it.</summary>
        public static bool Pays;

        /// <summary>Price text by product id, as the host's store lists them.</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        private readonly IStoreListener _listener;
        private readonly ProductCollection _products = new ProductCollection();

        internal StoreStandIn(IStoreListener listener)
        {
            _listener = listener;
        }

        public ProductCollection products
        {
            get { return _products; }
        }

        /// <summary>Answers the purchase at once: paid when Pays is set, otherwise declined.</summary>
        public void InitiatePurchase(string productId)
        {
            Product product = _products.WithID(productId);
            if (product == null)
            {
                _listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
            }
            else if (!Pays)
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
            else
            {
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
