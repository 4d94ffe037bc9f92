/*
 * Starts a Google Analytics session through the assigned GoogleAnalyticsV4 component when the
 * object starts.
 */
using UnityEngine;

namespace Assets.Scripts.Managers
{
    public class GoogleAnalyticsManager : MonoBehaviour
    {
        public GoogleAnalyticsV4 GA;

        public void Start()
        {
            Debug.Log("GoogleAnalyticsManager. Start session.");

            GA.StartSession();
        }
    }
}
