// Stand-in for Unity IAP (UnityEngine.Purchasing) and its codeless IAPButton: one local store that
// answers unpaid. Every purchase fails (PaymentDeclined) unless a test sets StoreStandIn.Pays. A
// purchase runs the store's path: initialize, InitiatePurchase, then ProcessPurchase or OnPurchaseFailed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }

        public ProductMetadata(decimal localizedPrice, string isoCurrencyCode)
        {
            this.localizedPrice = localizedPrice;
            this.isoCurrencyCode = isoCurrencyCode;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        /// <summary>The store's price: what a test set in StoreStandIn.Prices, else 0, in USD.</summary>
        public ProductMetadata metadata
        {
            get { return new ProductMetadata(StoreStandIn.Prices.TryGetValue(definition.id, out var p) ? p : 0m, "USD"); }
        }
        /// <summary>
        /// This is fixed at true for every product. In Unity it depends on whether the store
        /// returned the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        /// <summary>Set by a paid purchase.</summary>
        public string transactionID { get; internal set; }

        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> list = new List<Product>();

        public Product[] all { get { return list.ToArray(); } }
        public Product WithID(string id) { return list.Find(p => p.definition.id == id); }
    }

    /// <summary>Store-specific ids of a product: { storeSpecificId, storeName, ... }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores) { foreach (var s in stores) byStore[s] = id; }
        internal string For(string store) { return byStore.TryGetValue(store, out var id) ? id : null; }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules passed here are ignored. The store is chosen only by Application.platform,
        /// through StoreStandIn.StoreName.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id, storeIDs?.For(StoreStandIn.StoreName) ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>The local store knows every product at once and calls OnInitialized.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization here finishes inside this call, and OnInitialized runs before
            // Initialize returns. OnInitializeFailed is never called. In Unity, initialization is
            // asynchronous and the listener is called back later.
            var controller = new StoreStandIn.Controller(listener);
            foreach (var d in builder.products) controller.products.list.Add(StoreStandIn.Register(d));
            listener.OnInitialized(controller, controller);
        }
    }

    /// <summary>The one local store behind every controller and IAPButton.</summary>
    public static class StoreStandIn
    {
        static readonly Dictionary<string, Product> catalog = new Dictionary<string, Product>();

        static StoreStandIn() { Engine.OnReset += () => { Pays = false; Prices.Clear(); CodelessListener.Instance = new CodelessListener(); }; }

        /// <summary>False (the default): every purchase fails with PaymentDeclined. Only a test sets it.</summary>
        public static bool Pays { get; set; }
        /// <summary>Prices a test gives products, in USD; others cost 0.</summary>
        public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();

        /// <summary>The store the device would use.</summary>
        internal static string StoreName
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer: return AppleAppStore.Name;
                    case RuntimePlatform.OSXPlayer: return MacAppStore.Name;
                    default: return GooglePlay.Name;
                }
            }
        }

        internal static Product Register(ProductDefinition definition)
        {
            lock (catalog)
            {
                if (!catalog.TryGetValue(definition.id, out var product))
                    catalog[definition.id] = product = new Product(definition);
                return product;
            }
        }

        internal static List<Product> Catalog()
        {
            lock (catalog) return new List<Product>(catalog.Values);
        }

        /// <summary>Buys a product: true when paid (it then has a transaction id), else the failure reason.</summary>
        internal static bool Buy(Product product, out PurchaseFailureReason reason)
        {
            reason = Pays ? PurchaseFailureReason.Unknown : PurchaseFailureReason.PaymentDeclined;
            Debug.Log("[Store] purchase " + product.definition.id + (Pays ? ": paid" : ": declined"));
            if (!Pays) return false;
            product.transactionID = Guid.NewGuid().ToString("N");
            return true;
        }

        internal class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Controller(IStoreListener listener) { this.listener = listener; }

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }

            public void InitiatePurchase(Product product)
            {
                // A null product is dropped without any callback. The result reaches the listener
                // before InitiatePurchase returns, whereas Unity reports it asynchronously.
                if (product == null) return;
                // The PurchaseProcessingResult returned here is ignored. Unity delivers a Pending
                // purchase again until it is confirmed, but here Pending and Complete behave the
                // same.
                if (Buy(product, out var reason)) listener.ProcessPurchase(new PurchaseEventArgs(product));
                else listener.OnPurchaseFailed(product, reason);
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

            /// <summary>Nothing was bought for keeps, so there is nothing to restore.</summary>
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }

    /// <summary>The codeless purchase button: a click on the Button beside it buys productId.</summary>
    [RequireComponent(typeof(Button))]
    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Awake() { GetComponent<Button>().onClick.AddListener(PurchaseProduct); }

        /// <summary>Buys productId through the store (a disabled button buys nothing).</summary>
        public void PurchaseProduct()
        {
            if (!isActiveAndEnabled) return;
            CodelessListener.Instance.Buy(this);
        }
    }

    /// <summary>
    /// The codeless buttons' store listener: it initializes the store with the catalog (the products
    /// the game registered) on its first purchase, then hands ProcessPurchase / OnPurchaseFailed to
    /// the button that bought.
    /// </summary>
    internal class CodelessListener : IStoreListener
    {
        internal static CodelessListener Instance = new CodelessListener();
        IStoreController controller;
        IAPButton buyer;

        public void Buy(IAPButton button)
        {
            if (controller == null)
            {
                var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                foreach (var product in StoreStandIn.Catalog()) builder.AddProduct(product.definition.id, product.definition.type);
                UnityPurchasing.Initialize(this, builder);
            }
            buyer = button;
            var bought = controller.products.WithID(button.productId);
            if (bought != null) controller.InitiatePurchase(bought);
            else OnPurchaseFailed(new Product(new ProductDefinition(button.productId, button.productId, ProductType.Consumable)),
                PurchaseFailureReason.ProductUnavailable);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) { this.controller = controller; }
        public void OnInitializeFailed(InitializationFailureReason error) { }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            buyer.onPurchaseComplete.Invoke(e.purchasedProduct);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) { buyer.onPurchaseFailed.Invoke(product, reason); }
    }
}

// Imported by the game's purchaser, which uses nothing from it.
namespace UnityEngine.Purchasing.Security { }
