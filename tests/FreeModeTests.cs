/*
 * Runs the whole game on an en_US device and checks free mode after lesson 20, the month
 * subscription, ads and the rating prompt. Each test starts the game, types the player name and
 * drives it with text commands through Game.Run ("tap View.Method", "type", "wait", "quit"). It
 * then checks views from Scenes.Get, the current profile's lesson and the log that Game.Start
 * returns, which keeps growing as the game writes to it. Quitting and starting again on the
 * previous persistentDataPath reopens the same saved data, which is how the tests check what
 * survives a restart.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Managers;
using Assets.Scripts.Views;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs tests that share a collection one after another, so tests in the "Game"
    /// collection never run in parallel with each other.
    /// </summary>
    [Collection("Game")]
    public class FreeModeTests
    {
        /// <summary>
        /// After lesson 20, going on shows the offer and the lesson becomes a repeat of 20. That
        /// stays so across a restart, with no daily notification, until the last free lesson date
        /// is a day old. Lesson 21 is then played as a standard lesson, and finishing it leads back
        /// to the offer.
        /// </summary>
        [Fact]
        public void Job10_FreeMode_AfterLessonTwentyRepeatsWithTheOfferAndGivesOneNewLessonADay()
        {
            Game.OnDevice("en_US", () =>
            {
                Game.Start();
                Game.Run("type GetPlayerNameView.InputField ann");
                FinishLesson(20);
                Game.Run("tap LessonResultView.OnGoToNextLesson");

                Assert.True(Scenes.Get<LessonResultOfferView>().IsActive);
                Assert.Equal(LessonType.Repeated, UserProfiles.Current.Lesson.Type);
                Game.Run("tap LessonResultOfferView.GoToMainMenu");
                var menu = Scenes.Get<MainMenuView>();
                Assert.Equal("Repeat lesson", menu.StartGameLocalize.GetComponent<Text>().text);
                Assert.Equal("20", menu.LessonNumber.text);

                Game.Run("quit");
                var folder = Application.persistentDataPath;
                Game.Start(dataPath: folder);
                Assert.Equal(LessonType.Repeated, UserProfiles.Current.Lesson.Type);
                Assert.False(Scenes.Get<MainMenuView>().DailyLessonNotification.activeSelf);

                Game.ShowDebugPanel();
                // Quitting right after the debug tap writes the preferences, so the moved date is
                // in the folder when the next Start reads it.
                Game.Run("tap DebugManager.MoveLastFreeLessonDateToYesterday", "quit");
                Game.Start(dataPath: folder);
                menu = Scenes.Get<MainMenuView>();
                Assert.True(menu.IsActive);
                Assert.True(menu.DailyLessonNotification.activeSelf);
                Assert.Equal("Play free lesson", menu.StartGameLocalize.GetComponent<Text>().text);
                Game.Run("tap MainMenuView.OnStartGame");
                Assert.Equal("Lesson 21", Scenes.Get<StartGameView>().LessonTextComponent.text);
                Assert.Equal(LessonType.Standart, UserProfiles.Current.Lesson.Type);

                Game.ShowDebugPanel();
                Game.Run("tap DebugManager.Set10Question");
                AnswerCorrectly();
                Game.Run("tap LessonResultView.OnGoToNextLesson");
                Assert.True(Scenes.Get<LessonResultOfferView>().IsActive);
                Assert.Equal(LessonType.Repeated, UserProfiles.Current.Lesson.Type);
                // Number 21, not 22, shows that only one new lesson was opened that day.
                Assert.Equal(21, UserProfiles.Current.Lesson.Number);
            });
        }

        /// <summary>
        /// The first tap is declined by the store and the offer stays up. After approval, the
        /// subscription runs for about a month, the banner is removed and lesson 21 starts as a
        /// standard lesson. After a restart the receipt keeps the subscription, and ads are never
        /// activated.
        /// </summary>
        [Fact]
        public void Job11_TryAMonth_DeclinedByTheStoreThenApprovedStopsAdsAndTheReceiptKeepsIt()
        {
            Game.OnDevice("en_US", () =>
            {
                var output = Game.Start();
                Game.Run("type GetPlayerNameView.InputField ann");
                FinishLesson(20);
                Game.Run("tap LessonResultView.OnGoToNextLesson", "tap LessonResultOfferView.OnTryNewMonth");
                var gameState = Scenes.Get<GameState>();
                Assert.Contains("Store: purchase of Subscription declined", output.ToString());
                Assert.False(gameState.HasSubscription);
                Assert.True(Scenes.Get<LessonResultOfferView>().IsActive);

                UnityPurchasing.ApprovePurchasesForTest();
                Game.Run("tap LessonResultOfferView.OnTryNewMonth");
                Assert.True(gameState.HasSubscription);
                // The upper bound is read after the purchase, so an end date set at purchase time
                // lies below it, and the five minutes below leave room for the test's own run
                // time.
                Assert.InRange(gameState.SubscriptionEndDate, DateTime.UtcNow.AddMonths(1).AddMinutes(-5), DateTime.UtcNow.AddMonths(1));
                Assert.Contains("AATKit: RemovePlacementFromView BannerPlacement", output.ToString());
                Assert.Equal(LessonType.Standart, UserProfiles.Current.Lesson.Type);
                Assert.Equal(21, UserProfiles.Current.Lesson.Number);
                Assert.True(Scenes.Get<StartGameView>().IsActive);

                Game.Run("quit");
                output = Game.Start(dataPath: Application.persistentDataPath);
                Assert.Contains("Subscription (receipt held)", output.ToString());
                Assert.Contains("Auto Renewing: True", output.ToString());
                Assert.DoesNotContain("Activate Ads.", output.ToString());
                Assert.True(Scenes.Get<GameState>().HasSubscription);
                Assert.Equal(LessonType.Standart, UserProfiles.Current.Lesson.Type);
            });
        }

        /// <summary>
        /// On iPhone a month is bought through the debug panel, then the store is reset before the
        /// restart, so the saved subscription has no receipt. The game ends the subscription and
        /// creates the banner placement again, and a restore finds nothing.
        /// </summary>
        [Fact]
        public void Job11_StartWithoutAReceiptEndsTheSubscriptionAndIOSRestoreFindsNothing()
        {
            Game.OnDevice("en_US", () =>
            {
                var output = Game.Start(RuntimePlatform.IPhonePlayer);
                UnityPurchasing.ApprovePurchasesForTest();
                Game.ShowDebugPanel();
                Game.Run("type GetPlayerNameView.InputField ann", "tap DebugManager.BuyMonth");
                Assert.True(Scenes.Get<GameState>().HasSubscription);

                Game.Run("quit");
                // ResetForTest sits between quit and Start, so the next session meets a store
                // without the purchase while the saved data still says subscribed.
                UnityPurchasing.ResetForTest();
                output = Game.Start(RuntimePlatform.IPhonePlayer, Application.persistentDataPath);
                Assert.Contains("SubscriptionManager. Game has subscription but doesn't have receipt.", output.ToString());
                Assert.False(Scenes.Get<GameState>().HasSubscription);
                Assert.Contains("AATKit: CreatePlacement BannerPlacement", output.ToString());

                Game.ShowDebugPanel();
                Game.Run("tap DebugManager.RestorePurchases");
                Assert.Contains("Store: restore found nothing", output.ToString());
                Assert.Contains("IAP. RestorePurchases continuing: True", output.ToString());
                Assert.False(Scenes.Get<GameState>().HasSubscription);
            });
        }

        /// <summary>
        /// No placement is created before a profile name is entered, and the first interstitial
        /// comes on the fifth answer. After lessons the ads go to TapDaq first, then AddApptr,
        /// which holds across a restart, and no ad is shown once DoPurchase has been tapped.
        /// </summary>
        [Fact]
        public void Job12_Ads_PlacementsOnceAProfileIsChosen_InterstitialAfterQuestionFive_DailyOrderAfterLessons()
        {
            Game.OnDevice("en_US", () =>
            {
                var output = Game.Start();
                Assert.DoesNotContain("AATKit: CreatePlacement", output.ToString());
                Game.Run("type GetPlayerNameView.InputField ann");
                Assert.Contains("AATKit: CreatePlacement BannerPlacement BannerAuto", output.ToString());
                Assert.Contains("AATKit: CreatePlacement FullscreenPlacement Fullscreen", output.ToString());

                // Four answers show no fullscreen ad; the fifth call below is the one expected to
                // show interstitial 1.
                for (var question = 1; question <= 4; question++)
                {
                    AnswerCorrectly();
                }

                Assert.DoesNotContain("ShowPlacement FullscreenPlacement", output.ToString());
                AnswerCorrectly();
                Assert.Contains("AdNetworksManager. Show interstitial 1.", output.ToString());
                Assert.Contains("AATKit: ShowPlacement FullscreenPlacement", output.ToString());

                FinishLesson(4);
                // The output length before the tap is kept, so Substring(mark) checks only what
                // that tap logged; the fullscreen placement shown at question five is earlier text
                // and cannot satisfy the check.
                var mark = output.ToString().Length;
                Game.Run("tap LessonResultView.OnGoToNextLesson");
                Assert.Contains("Network id: TapDaq", output.ToString().Substring(mark));
                Assert.Contains("Tapdaq: ShowInterstitial", output.ToString().Substring(mark));
                Assert.Equal(DateTime.UtcNow.Date, Scenes.Get<GameState>().FirstAdLastShowDate);

                FinishLesson(5);
                mark = output.ToString().Length;
                Game.Run("tap LessonResultView.OnGoToNextLesson");
                Assert.Contains("Network id: AddApptr", output.ToString().Substring(mark));
                Assert.Contains("AATKit: ShowPlacement FullscreenPlacement", output.ToString().Substring(mark));

                Game.Run("quit");
                output = Game.Start(dataPath: Application.persistentDataPath);
                FinishLesson(6);
                Game.Run("tap LessonResultView.OnGoToNextLesson");
                Assert.Contains("Network id: AddApptr", output.ToString());

                Game.Run("tap DebugManager.DoPurchase");
                FinishLesson(7);
                mark = output.ToString().Length;
                Game.Run("tap LessonResultView.OnGoToNextLesson");
                // Both networks are checked, so neither one may show an ad after the purchase.
                Assert.DoesNotContain("ShowPlacement", output.ToString().Substring(mark));
                Assert.DoesNotContain("Tapdaq: ShowInterstitial", output.ToString().Substring(mark));
            });
        }

        /// <summary>
        /// The prompt is hidden after lesson 2 and shown after lesson 3. Not now hides it only that
        /// time, so replaying lesson 3 shows it again. Don't ask again is saved and keeps it hidden
        /// after a restart.
        /// </summary>
        [Fact]
        public void Job15_RatingPrompt_AfterLessonThree_NotNowHidesAndDontAskAgainIsSaved()
        {
            Game.OnDevice("en_US", () =>
            {
                Game.Start();
                Game.Run("type GetPlayerNameView.InputField ann");
                var popup = Scenes.Get<RateGamePopup>();
                FinishLesson(2);
                Assert.False(popup.Content.activeSelf);

                Game.Run("tap LessonResultView.OnGoToNextLesson");
                FinishLesson(3);
                Assert.True(popup.Content.activeSelf);
                Game.Run("tap RateGamePopup.OnNotNow");
                Assert.False(popup.Content.activeSelf);

                Game.Run("tap LessonResultView.OnGoToNextLesson");
                FinishLesson(3);
                Assert.True(popup.Content.activeSelf);
                Game.Run("tap RateGamePopup.OnDoNotAskAgain", "quit");
                Assert.False(popup.Content.activeSelf);
                // The flag is read from the stored preferences as the string "True", so this holds
                // only if it was saved under that key.
                Assert.Equal("True", PlayerPrefs.GetString("__entity.GameState.__single.IsDoNotAskRateGameAgain"));

                Game.Start(dataPath: Application.persistentDataPath);
                FinishLesson(3);
                Assert.True(Scenes.Get<LessonResultView>().IsActive);
                Assert.False(Scenes.Get<RateGamePopup>().Content.activeSelf);
            });
        }

        /// <summary>
        /// Rate opens the store page, hides the popup and sets the do-not-ask flag, so a later
        /// lesson 3 ends on the result view with no popup.
        /// </summary>
        [Fact]
        public void Job15_RatingPrompt_RateOpensTheStoreAndNeverAsksAgain()
        {
            Game.OnDevice("en_US", () =>
            {
                var output = Game.Start();
                Game.Run("type GetPlayerNameView.InputField ann");
                FinishLesson(3);
                Assert.True(Scenes.Get<RateGamePopup>().Content.activeSelf);
                Game.Run("tap RateGamePopup.OnRate");
                Assert.Contains("Application.OpenURL: https://store.example/android/quizcoach", output.ToString());
                Assert.False(Scenes.Get<RateGamePopup>().Content.activeSelf);
                Assert.True(Scenes.Get<GameState>().IsDoNotAskRateGameAgain);

                Game.Run("tap LessonResultView.OnGoToNextLesson");
                FinishLesson(3);
                Assert.True(Scenes.Get<LessonResultView>().IsActive);
                Assert.False(Scenes.Get<RateGamePopup>().Content.activeSelf);
            });
        }

        /// <summary>
        /// Sets the lesson and jumps to its tenth question through the debug panel, so one correct
        /// answer ends the lesson; the callers then expect the result view.
        /// </summary>
        private static void FinishLesson(int number)
        {
            Game.ShowDebugPanel();
            Game.Run("tap DebugManager.SetLesson " + number, "tap DebugManager.Set10Question");
            AnswerCorrectly();
        }

        /// <summary>
        /// Works from the main menu or the start view. It reads the correct index from the current
        /// profile's lesson, taps that answer, waits 4 and closes the new rank view when it is up.
        /// </summary>
        private static void AnswerCorrectly()
        {
            if (Scenes.Get<MainMenuView>().IsActive)
            {
                Game.Run("tap MainMenuView.OnStartGame");
            }

            Game.Run("tap StartGameView.OnStartGame");
            var index = UserProfiles.Current.Lesson.CurrentQuestion.GetCorrectAnswerIndex();
            Game.Run("tap QuestionView.SelectAnswer " + index, "wait 4");
            if (Scenes.Get<NewRankView>().IsActive)
            {
                Game.Run("tap NewRankView.Continue");
            }
        }
    }
}
