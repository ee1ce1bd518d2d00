// Stand-in for Unity IAP (UnityEngine.Purchasing): initialises with the configured products, priced as
// Unity IAP's own fake store prices them; a purchase is declined (unpaid) unless a test's own call sets
// StoreController.Paid, and only a paid purchase gets a receipt (which Security.cs's validators accept).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    [System.Serializable]
    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = storeSpecificId = id;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get { return "$0.01"; } }
        public decimal localizedPrice { get { return 0.01m; } }
        public string isoCurrencyCode { get { return "USD"; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; } = new ProductMetadata();
        /// <summary>
        /// Every product counts as available here. In Unity IAP a product is available to purchase
        /// only if the store returned it when purchasing was initialised.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products) { all = products; }

        public Product[] all { get; private set; }

        public Product WithID(string id)
        {
            foreach (var p in all)
                if (p.definition.id == id) return p;
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    [System.Serializable]
    public class UnifiedReceipt
    {
        public string Payload;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (var d in builder.products) products.Add(new Product(d));
            var controller = new StoreController(listener, new ProductCollection(products.ToArray()));
            // Initialisation always succeeds here, even with no products configured. Unity IAP
            // calls OnInitializeFailed with NoProductsAvailable when the store returns none of the
            // products.
            ServiceCallbacks.Post(() => listener.OnInitialized(controller, controller));
        }
    }

    internal class StoreController : IStoreController, IExtensionProvider
    {
        // Set only by a test's own call: purchases are paid while it is true.
        internal static bool Paid;

        // What this store issued for paid purchases; the validators accept nothing else.
        internal static readonly List<Security.IssuedReceipt> Issued = new List<Security.IssuedReceipt>();

        // This store's own bytes, which the generated tangle classes hand to the validators.
        internal static readonly byte[] StoreData = Guid.NewGuid().ToByteArray();

        readonly IStoreListener listener;

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !Paid)
            {
                var reason = product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
                ServiceCallbacks.Post(() => listener.OnPurchaseFailed(product, reason));
                return;
            }
            string transaction = Guid.NewGuid().ToString("N");
            string json = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", transaction }, { "packageName", Application.identifier }, { "productId", product.definition.id },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }
            });
            string signature = Guid.NewGuid().ToString("N");
            string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", signature } });
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "Store", "GooglePlay" }, { "TransactionID", transaction }, { "Payload", payload }
            });
            Issued.Add(new Security.IssuedReceipt(product.definition.id, transaction, DateTime.UtcNow, product.receipt, json, signature));
            // The value ProcessPurchase returns is ignored here, so a purchase the game leaves
            // Pending is never handed back. Unity IAP keeps such a purchase and delivers it again
            // until the game confirms it.
            ServiceCallbacks.Post(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }
    }
}
