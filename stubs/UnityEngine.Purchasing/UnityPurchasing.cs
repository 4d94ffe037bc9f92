// Stand-in for the Unity IAP store: it declines every purchase unless a test approves them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // Receipts of the purchases approved in this session, by product id.
        private static readonly Dictionary<string, string> Receipts = new Dictionary<string, string>();
        private static bool _approve;

        internal static string StoreName
        {
            get
            {
                var apple = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer;
                return apple ? AppleAppStore.Name : GooglePlay.Name;
            }
        }

        /// <summary>
        /// Calls OnInitialized before returning and never calls OnInitializeFailed, whereas Unity's
        /// Initialize answers later, once the store has replied; products start with any receipt
        /// held in this session.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.Definitions.Select(a => new Product { definition = a, receipt = Receipts.GetValueOrDefault(a.id) }).ToList();
            Console.WriteLine("Store: initialised " + StoreName + " with " + string.Join(", ",
                products.Select(a => a.definition.id + (a.hasReceipt ? " (receipt held)" : " (no receipt)"))));
            var store = new Store(listener, new ProductCollection { All = products });
            listener.OnInitialized(store, store);
        }

        /// <summary>
        /// To be called only by tests: from now on in this session, the store approves every purchase.
        /// </summary>
        public static void ApprovePurchasesForTest()
        {
            _approve = true;
            Console.WriteLine("Store: purchases will be approved (test)");
        }

        /// <summary>
        /// To be called only by tests: a new store account, where purchases are declined again and
        /// no receipt is held.
        /// </summary>
        public static void ResetForTest()
        {
            _approve = false;
            Receipts.Clear();
        }

        private static string CreateReceipt(Product product)
        {
            var number = Receipts.Count + 1;
            var storeId = product.definition.storeSpecificId;
            if (StoreName == AppleAppStore.Name)
            {
                var appleReceipt = Convert.ToBase64String(Encoding.UTF8.GetBytes("test receipt " + number + " for " + storeId));
                return JsonSerializer.Serialize(new { Store = StoreName, TransactionID = (1000000000 + number).ToString(), Payload = appleReceipt }, Json);
            }

            var orderId = "GPA.0000-0000-0000-" + number.ToString("D5");
            var token = "test-token-" + number + "-" + storeId;
            var json = JsonSerializer.Serialize(new
            {
                orderId,
                packageName = "com.example.quiz",
                productId = storeId,
                purchaseTime = 1500000000000L + number * 1000L,
                purchaseState = 0,
                purchaseToken = token,
                autoRenewing = true
            }, Json);
            var payload = JsonSerializer.Serialize(new { json, signature = Convert.ToBase64String(Encoding.UTF8.GetBytes("test signature " + orderId)) }, Json);
            return JsonSerializer.Serialize(new { Store = StoreName, TransactionID = token, Payload = payload }, Json);
        }

        // The controller and the extensions (Apple's restore) of one initialised store.
        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener _listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            /// <summary>
            /// The listener hears the outcome before this returns, whereas Unity's store answers a
            /// purchase later; a declined purchase always reports UserCancelled.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (!_approve)
                {
                    Console.WriteLine("Store: purchase of " + product.definition.id + " declined");
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    return;
                }

                product.receipt = Receipts.GetValueOrDefault(product.definition.id) ?? CreateReceipt(product);
                Receipts[product.definition.id] = product.receipt;
                Console.WriteLine("Store: purchase of " + product.definition.id + " approved (test)");
                var result = _listener.ProcessPurchase(new PurchaseEventArgs(product));
                Console.WriteLine("Store: purchase of " + product.definition.id + " processed: " + result);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default;
            }

            /// <summary>
            /// The callback is always given true, while Unity passes false when the restore fails.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                var held = products.All.Where(a => Receipts.ContainsKey(a.definition.id)).ToList();
                Console.WriteLine("Store: restore found " + (held.Count == 0 ? "nothing" : string.Join(", ", held.Select(a => a.definition.id))));
                foreach (var product in held)
                {
                    product.receipt = Receipts[product.definition.id];
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                }

                callback?.Invoke(true);
            }
        }
    }
}
