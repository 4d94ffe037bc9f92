/*
 * Sends Unity Analytics custom events in response to game events. Awake subscribes two handlers.
 * One logs a button event when a subscription purchase is tried. The other reports the current
 * profile's average and highest KQ each time user profiles finish loading. Each AnalyticsResult is
 * only written to the debug log, and nothing acts on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Scripts.Managers
{
    public class AnalyticsManager : Utils.GameEvents.CommandMonoBehaviour
    {
        public void Awake()
        {
            Subscribe<Utils.GameEvents.GameEventArgs>(MetagameEvents.TryPurchaseSubscription, _ => LogTryPurchaseSubscription());

            Subscribe<Utils.GameEvents.GameEventArgs>(MetagameEvents.UserProfilesLoaded, _ => LogStatistics());
        }

        private void LogStatistics()
        {
            // No event is sent when profiles load without a current profile.
            if (UserProfiles.Current != null)
            {
                var analyticsEventName = "Active Profile Stats";
                var result = Analytics.CustomEvent(analyticsEventName, new Dictionary<string, object>
                {
                    { "Average KQ", UserProfiles.Current.GetAverageKQ() },
                    { "Highest KQ", UserProfiles.Current.HighestKQ }
                });

                Debug.Log("AnalyticsManager. LogStatistics result: " + result);
            }
        }

        private void LogTryPurchaseSubscription()
        {
            AnalyticsResult result = Analytics.CustomEvent("TryMonthClicked");
            Debug.Log("AnalyticsManager. LogTryPurchaseSubscription result: " + result);
        }
    }
}
