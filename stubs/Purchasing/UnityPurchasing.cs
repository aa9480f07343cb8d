// Stand-in for Unity IAP setup: the store holds the products the game added, with no store metadata.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        internal static int s_Transactions;

        static UnityPurchasing() { EngineHost.Resetting += Reset; }

        // A test's switch: the products are for sale, InitiatePurchase completes them (ProcessPurchase with a receipt) and
        // PlayFab's ValidateGooglePlayPurchase accepts the receipts.
        public static bool CompletePurchases { get; set; }

        public static void Reset()
        {
            CompletePurchases = false;
            s_Transactions = 0;
        }

        /// <summary>
        /// Unlike Unity IAP, this never reports a failed initialization and calls OnInitialized
        /// before returning.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitialized(new StoreController(listener, builder.m_Products.ToArray()), new ExtensionProvider());
        }
    }

    public class StandardPurchasingModule
    {
        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> m_Products = new List<Product>();

        ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

        /// <summary>
        /// Only the GooglePlay entry of storeIDs is used, and IDs given for any other store are
        /// ignored.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeSpecificId = id;
            if (storeIDs != null && storeIDs.m_Ids.TryGetValue(GooglePlay.Name, out string googleId)) storeSpecificId = googleId;
            m_Products.RemoveAll(p => p.definition.id == id);
            m_Products.Add(new Product(new ProductDefinition(id, storeSpecificId, type)));
            return this;
        }
    }

    public class IDs : IEnumerable
    {
        internal readonly Dictionary<string, string> m_Ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) m_Ids[store] = id;
        }

        public IEnumerator GetEnumerator() { return m_Ids.GetEnumerator(); }
    }

    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class AmazonApps
    {
        public const string Name = "AmazonAppStore";
    }

    public class WinRT
    {
        public const string Name = "WinRT";
    }
}
