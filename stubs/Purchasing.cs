// Stand-in for Unity In-App Purchasing and the app store behind it (UnityEngine.Purchasing):
// every purchase answers unpaid unless a test has approved it with ApprovePurchase. A paid
// product stays owned for the rest of the process (or until a test calls Clear), and the store
// hands it back when it initialises and when purchases are restored.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public bool hasReceipt;
    }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(StoreController controller);
        PurchaseProcessingResult ProcessPurchase(Product product);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StoreController
    {
        static readonly Dictionary<string, string> s_prices = new Dictionary<string, string>();
        static readonly HashSet<string> s_approved = new HashSet<string>();
        static readonly HashSet<string> s_owned = new HashSet<string>();

        readonly IStoreListener m_listener;

        StoreController(IStoreListener listener, string[] ids)
        {
            m_listener = listener;
            products = ids.Select(id => new Product
            {
                definition = new ProductDefinition { id = id },
                metadata = new ProductMetadata { localizedPriceString = s_prices.ContainsKey(id) ? s_prices[id] : "" },
                hasReceipt = s_owned.Contains(id)
            }).ToArray();
        }

        /// <summary>The store's price list.</summary>
        public static void SetPrice(string id, string localizedPrice) { s_prices[id] = localizedPrice; }

        /// <summary>For a test only: the next purchase of this product is paid.</summary>
        public static void ApprovePurchase(string id) { s_approved.Add(id); }

        /// <summary>For a test only: a new store account, with nothing bought or approved.</summary>
        public static void Clear() { s_approved.Clear(); s_owned.Clear(); }

        public static void Initialize(IStoreListener listener, params string[] ids)
        {
            StoreController controller = new StoreController(listener, ids);
            listener.OnInitialized(controller);
            controller.RestoreTransactions();
        }

        public Product[] products { get; }

        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }

        public void InitiatePurchase(Product product)
        {
            if (!s_approved.Remove(product.definition.id))
            {
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            s_owned.Add(product.definition.id);
            product.hasReceipt = true;
            if (m_listener.ProcessPurchase(product) == PurchaseProcessingResult.Complete) ConfirmPendingPurchase(product);
        }

        public void ConfirmPendingPurchase(Product product) { Debug.Log("Store: purchase confirmed " + product.definition.id); }

        /// <summary>Hands each owned product to the listener again.</summary>
        public void RestoreTransactions()
        {
            foreach (Product p in products.Where(p => s_owned.Contains(p.definition.id))) m_listener.ProcessPurchase(p);
        }
    }
}
