using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void FirstProfile_TypedNameOpensTheMainMenuWithIt()
        {
            var output = Game.Start();

            Commands.Run("type GetPlayerNameView.InputField ann");

            Assert.True(Scenes.Get<Assets.Scripts.Views.MainMenuView>().IsActive);
            Assert.Equal("Ann", Scenes.Get<Assets.Scripts.Views.MainMenuView>().Name.text);
            Assert.Contains("== MainMenuView ==", output.ToString());
        }
    }
}
