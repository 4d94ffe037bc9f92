/*
 * Keeps the subscription flag saved in GameState in line with purchases and with the store, and
 * switches ads on or off to match. A SubscriptionPurchased event marks one month of subscription,
 * saves it, switches ads off and moves lessons forward. The IAP manager calls
 * ApplyStoreSubscription or StoreSubscriptionFetchFailed once the store answers. A product with a
 * receipt leaves the state unchanged; on Android its receipt is parsed only for logging. A product
 * without a receipt clears any saved subscription and switches ads on.
 */
using System;
using System.Linq;
using Assets.Scripts.Utils.GameEvents;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Managers
{
    public class SubscriptionManager : CommandMonoBehaviour
    {
        public GameState GameState;
        public AdNetworksManager AdNetworksManager;

        public void Awake()
        {
            this.Subscribe<GameEventArgs>(MetagameEvents.SubscriptionPurchased,
                _ => { OnSubscriptionPurchased(); });
        }

        private void OnSubscriptionPurchased()
        {
            GameState.HasSubscription = true;
            // Counted in UTC from the moment of purchase. AddMonths keeps the day of the month, or
            // clamps it to the last day when the next month is shorter.
            GameState.SubscriptionEndDate = DateTime.UtcNow.AddMonths(1);
            GameState.Save();

            AdNetworksManager.Deactivate();
            UpdateLessonsState();
        }

        public void ApplyStoreSubscription(Product subscription)
        {
            // With a receipt, this method changes neither GameState nor the ad state.
            if (subscription.hasReceipt)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    // The receipt is JSON with Store and Payload. For Google Play the Payload is
                    // itself JSON whose "json" string holds the purchase data, which is why three
                    // nested parses are needed.
                    var googlePurchaseData = JsonUtility.FromJson<PurchaseReceipt>(subscription.receipt);

                    if (googlePurchaseData.Store == "GooglePlay")
                    {
                        var wrapperData = JsonUtility.FromJson<JsonFieldWrapper>(googlePurchaseData.Payload);
                        var json_data = JsonUtility.FromJson<AndroidReceiptData>(wrapperData.json);
                        Debug.Log("Auto Renewing: " + json_data.autoRenewing);
                    }
                    else
                    {
                        Debug.Log("Need to parse receipt for Store: " + googlePurchaseData.Store);
                    }
                }

                Debug.Log("SubscriptionManager. Game has subscription receipt: " + subscription.receipt);
            }
            else
            {
                // The store shows no receipt, so a saved subscription flag is cleared and saved.
                // SubscriptionEndDate is left unchanged.
                if (GameState.HasSubscription)
                {
                    Debug.Log("SubscriptionManager. Game has subscription but doesn't have receipt. Expire subscription.");
                    GameState.HasSubscription = false;
                    GameState.Save();
                }

                AdNetworksManager.Activate();
            }
        }

        public void StoreSubscriptionFetchFailed()
        {
            // When the store cannot be reached, the saved flag decides: ads are switched on only
            // if no subscription is recorded.
            if (!GameState.HasSubscription)
            {
                AdNetworksManager.Activate();
            }
        }

        /// <summary>
        /// Goes through profiles of type Created only. In each language profile, a repeated lesson
        /// becomes a standard lesson with its number increased by one, any pending daily lesson is
        /// cleared, and each language profile is saved on its own.
        /// </summary>
        private void UpdateLessonsState()
        {
            foreach (UserProfile profile in UserProfiles.All)
            {
                if (profile.Type != UserProfileType.Created)
                {
                    continue;
                }

                foreach (LanguageProfile languageProfile in profile.LanguageProfiles.Values)
                {
                    if (languageProfile.Lesson.Type == LessonType.Repeated)
                    {
                        languageProfile.Lesson.Type = LessonType.Standart;
                        languageProfile.Lesson.Number++;
                    }

                    languageProfile.HasPendingDailyLesson = false;

                    languageProfile.Save();
                }
            }
        }
    }

    /// <summary>
    /// JsonUtility fills fields by name, so these field names must match the receipt's JSON keys
    /// exactly, including case.
    /// </summary>
    [Serializable]
    public class PurchaseReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    [Serializable]
    public class JsonFieldWrapper
    {
        public string json;
    }

    [Serializable]
    public class AndroidReceiptData
    {
        public string orderId;
        public string packageName;
        public string productId;
        public long purchaseTime;
        public int purchaseState;
        public string purchaseToken;
        public bool autoRenewing;
        public string signature;
    }
}
