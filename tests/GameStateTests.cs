using System.IO;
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
    }
}
