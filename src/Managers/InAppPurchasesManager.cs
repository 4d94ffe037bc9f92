/*
 * Drives the Unity IAP store for a single subscription product and reports the results to
 * SubscriptionManager and the event system. Start subscribes to two game events: loading the user
 * profiles starts store initialization, and a purchase request starts a purchase. UnityPurchasing
 * then calls back into the IStoreListener methods. On success, OnInitialized keeps the controller,
 * which marks the manager as initialized, refreshes the shown price and passes the product to
 * SubscriptionManager; on failure, SubscriptionManager is told the fetch failed. Purchases that
 * complete, whether through the store or through the shortcut used off mobile, end in
 * CompletePurchase, which publishes SubscriptionPurchased.
 */
using System;
using Assets.Scripts.Utils.GameEvents;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace Assets.Scripts.Managers
{
    public class InAppPurchasesManager : CommandMonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Store-independent product id. InitializePurchasing maps it to the per-store ids, and
        /// CompletePurchase compares against it.
        /// </summary>
        private const string SubscriptionId = "Subscription";

        private IStoreController _storeController;
        private IExtensionProvider _extensionProvider;

        public string AndroidSubscriptionId;
        public string IOSSubscriptionId;
        public SubscriptionManager SubscriptionManager;

        /// <summary>
        /// Becomes true only after OnInitialized has run. Until then, BuyProductID, ProcessPurchase
        /// and RestorePurchases take their early-return paths.
        /// </summary>
        private bool IsInitialized
        {
            get { return _storeController != null; }
        }

        /// <summary>
        /// Holds the localized fallback term until the store reports the product as available, then
        /// holds the store's own localized price.
        /// </summary>
        public string LocalizedPriceString { get; private set; }

        public void Start()
        {
            Debug.Log("IAP. Start.");

            this.Subscribe<GameEventArgs>(MetagameEvents.UserProfilesLoaded,
                _ => { InitializePurchasing(); });

            this.Subscribe<GameEventArgs>(MetagameEvents.TryPurchaseSubscription,
                _ => { PurchaseSubscription(); });
        }

        private void InitializePurchasing()
        {
            Debug.Log("IAP.InitializePurchasing.");

            // Set before the store is asked, so a price string exists even if initialization fails
            // or the product is unavailable.
            LocalizedPriceString = LocalizationManager.GetTermTranslation("subscription_1month_price_fallback");

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Registers one subscription product whose real store ids come from the inspector
            // fields: one for the Apple App Store and one for Google Play.
            builder.AddProduct(SubscriptionId, ProductType.Subscription,
                new IDs
                {
                    {IOSSubscriptionId, AppleAppStore.Name},
                    {AndroidSubscriptionId, GooglePlay.Name},
                });

            // Asynchronous. The outcome arrives later on this same instance through OnInitialized
            // or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        #region IStoreListener implementation
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("IAP.OnInitialized: PASS");

            _storeController = controller;
            _extensionProvider = extensions;

            Product subscription = _storeController.products.WithID(SubscriptionId);
            if (subscription != null && subscription.availableToPurchase)
            {
                LocalizedPriceString = subscription.metadata.localizedPriceString;
            }

            // Passed on whether or not the product was found or available, so SubscriptionManager
            // decides the subscription state from the product's receipt.
            SubscriptionManager.ApplyStoreSubscription(subscription);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("IAP.OnInitializeFailed, reason:" + error);

            SubscriptionManager.StoreSubscriptionFetchFailed();
        }

        private void PurchaseSubscription()
        {
            Debug.Log("IAP. Try purchase suscription.");

            // On Android and iOS a real store purchase is started. On any other platform the
            // purchase is completed at once with no store involved, so SubscriptionPurchased is
            // published immediately.
            if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
            {
                BuyProductID(SubscriptionId);
            }
            else
            {
                CompletePurchase(SubscriptionId);
            }
        }

        /// <summary>
        /// Each failed check only logs and returns, with nothing reported back to the caller. A
        /// started purchase finishes later in ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        private void BuyProductID(string productId)
        {
            if (!IsInitialized)
            {
                Debug.Log("IAP. BuyProductID. Not initialized.");
                return;
            }

            Product product = _storeController.products.WithID(productId);
            if (product == null)
            {
                Debug.Log("IAP. BuyProductID: FAIL. Purchasing product is not found.");
                return;
            }

            if (!product.availableToPurchase)
            {
                Debug.Log("IAP. BuyProductID: FAIL. Purchasing product is not available for purchase.");
                return;
            }

            Debug.Log(string.Format("IAP. Purchasing product asychronously: '{0}'", product.definition.id));
            _storeController.InitiatePurchase(product);
        }

        /// <summary>
        /// Purchase has been succeeded, apply receipt.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // Returning Complete here marks the transaction as finished with the store, but
            // CompletePurchase is skipped, so nothing is granted.
            if (!IsInitialized)
            {
                Debug.Log("IAP. Process purchase when not initilized: " + args.purchasedProduct.definition.id);
                return PurchaseProcessingResult.Complete;
            }

            Debug.Log("IAP. Process purchase: " + args.purchasedProduct.definition.id);

            CompletePurchase(args.purchasedProduct.definition.id);
            return PurchaseProcessingResult.Complete;
        }

        private void CompletePurchase(string id)
        {
            // Only the subscription id publishes an event; any other id is just logged.
            if (id == SubscriptionId)
            {
                Debug.Log("Subscription purchased. Id: " + id);
                MetagameEvents.SubscriptionPurchased.Publish(GameEventArgs.Empty);
            }
            else
            {
                Debug.Log("Not handled IAP product Id: " + id);
            }
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("IAP. OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
        }

        #endregion

        /// <summary>
        /// Works only on iPhone and macOS players and only after initialization. Unity IAP delivers
        /// restored transactions through ProcessPurchase, so the callback below only logs.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized)
            {
                Debug.Log("IAP. RestorePurchases. Not initialized.");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("IAP. RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var apple = _extensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions(result =>
                {
                    Debug.Log("IAP. RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("IAP. RestorePurchases. Not supported on this platform. Current = " + Application.platform);
            }
        }
    }
}
