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
        public void StartUp_GameStateIsSavedUnderTheKeysTheSplashScreenReads()
        {
            Game.NewSession();
            var gameState = new GameObject("GameState").AddComponent<GameState>();
            gameState.CurrentLanguage = LanguageEnum.French;
            gameState.LanguageWasChanged = true;
            gameState.MusicVolume = 0.25f;
            gameState.Save();

            Assert.Equal("True", PlayerPrefs.GetString("__entity.GameState.__single.LanguageWasChanged"));
            Assert.Equal("French", PlayerPrefs.GetString("__entity.GameState.__single.CurrentLanguage"));

            var loaded = new GameObject("GameState2").AddComponent<GameState>();
            Assert.Equal(LanguageEnum.French, loaded.CurrentLanguage);
            Assert.True(loaded.LanguageWasChanged);
            Assert.Equal(0.25f, loaded.MusicVolume);
            Assert.Equal(0.75f, loaded.SoundsVolume);
        }

        [Fact]
        public void Events_RunOnTheSubscribersNextUpdateAndNoLongerOnceItIsDestroyed()
        {
            Game.NewSession();
            var output = new StringWriter();
            Console.SetOut(output);
            var analytics = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();

            MetagameEvents.TryPurchaseSubscription.Publish(GameEventArgs.Empty);
            Assert.DoesNotContain("TryMonthClicked", output.ToString());
            PlayerLoop.Step();
            Assert.Contains("TryMonthClicked", output.ToString());

            UnityEngine.Object.Destroy(analytics.gameObject);
            MetagameEvents.TryPurchaseSubscription.Publish(GameEventArgs.Empty);
            PlayerLoop.Step();
            Assert.Single(output.ToString().Split("TryMonthClicked").Skip(1));
        }
    }
}
