/*
 * Checks that a published game event reaches the analytics manager only on the next frame step,
 * and no longer reaches it once its object is destroyed, by capturing console output and counting
 * how often the logged event name appears.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Utils.GameEvents;
using Assets.Scripts;
using Assets.Scripts.Managers;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class GameStateTests
    {
        [Fact]
        public void Events_RunOnTheSubscribersNextUpdateAndNoLongerOnceItIsDestroyed()
        {
            Game.NewSession();
            var output = new StringWriter();
            Console.SetOut(output);
            var analytics = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();

            // Publishing does not call the subscriber at once; the check before the step shows
            // delivery waits for PlayerLoop.Step.
            MetagameEvents.TryPurchaseSubscription.Publish(GameEventArgs.Empty);
            Assert.DoesNotContain("TryMonthClicked", output.ToString());
            PlayerLoop.Step();
            Assert.Contains("TryMonthClicked", output.ToString());

            UnityEngine.Object.Destroy(analytics.gameObject);
            MetagameEvents.TryPurchaseSubscription.Publish(GameEventArgs.Empty);
            PlayerLoop.Step();
            // Splitting on the event name and skipping the first piece leaves one piece per
            // occurrence, so a single one means the publish after destruction logged nothing.
            Assert.Single(output.ToString().Split("TryMonthClicked").Skip(1));
        }
    }
}
