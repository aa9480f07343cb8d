// Stand-in for Unity IAP's store: it has no catalogue, so no product is for sale unless a test set
// UnityPurchasing.CompletePurchases; then purchases complete.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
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

    public interface IExtensionProvider
    {
    }

    public enum ProductType
    {
        Consumable = 0,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined = 5,
    }

    public enum PurchaseProcessingResult
    {
        Complete = 0,
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }

        public string storeSpecificId { get; private set; }

        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Blank strings and a zero price take the place of the metadata Unity IAP fills from the
        /// store after initialization.
        /// </summary>
        public string localizedPriceString { get { return ""; } }

        public string localizedTitle { get { return ""; } }

        public string localizedDescription { get { return ""; } }

        public string isoCurrencyCode { get { return ""; } }

        public decimal localizedPrice { get { return 0m; } }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }

        public ProductMetadata metadata { get; private set; }

        /// <summary>
        /// This follows the test switch rather than the store's listing of the product.
        /// </summary>
        public bool availableToPurchase { get { return UnityPurchasing.CompletePurchases; } }

        public string receipt { get; internal set; }

        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Product[] m_Products;

        internal ProductCollection(Product[] products) { m_Products = products; }

        public Product[] all { get { return m_Products; } }

        public Product WithID(string id) { return m_Products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; private set; }
    }

    internal class ExtensionProvider : IExtensionProvider
    {
    }

    internal class StoreController : IStoreController
    {
        static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly IStoreListener m_Listener;

        internal StoreController(IStoreListener listener, Product[] products)
        {
            m_Listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        /// <summary>
        /// Unlike Unity IAP, which finishes through the store later, this calls OnPurchaseFailed or
        /// ProcessPurchase before returning, and it ignores the PurchaseProcessingResult that comes
        /// back.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.CompletePurchases)
            {
                m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            string transactionId = "GPA.standin-" + (++UnityPurchasing.s_Transactions);
            string purchase = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", transactionId },
                { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 },
                { "purchaseToken", "token-" + transactionId },
            }, s_Json);
            // The receipt has Google Play's layout, but the signature is a fixed string rather
            // than one signed by Google.
            string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", purchase }, { "signature", "standin-signature" } }, s_Json);
            product.transactionID = transactionId;
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "Store", GooglePlay.Name },
                { "TransactionID", transactionId },
                { "Payload", payload },
            }, s_Json);
            m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
