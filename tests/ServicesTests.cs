/*
 * Drives the whole game through Game.Start and text commands, as a user would, and checks views,
 * managers and the console log. It covers audio, text and link updates from a local HTTP server,
 * other games, analytics, the debug panel and small menu parts. The constructor fixes the locale
 * to en_US and Dispose resets it, since xUnit makes a new instance for each test. Logged accepts
 * the expected lines in any order.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Assets.Scripts;
using Assets.Scripts.Managers;
using Assets.Scripts.Test;
using Assets.Scripts.Views;
using I2.Loc;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class ServicesTests : IDisposable
    {
        /// <summary>
        /// Types the name ann into the first view's input; each test that needs the main menu
        /// starts with it.
        /// </summary>
        private const string Ann = "type GetPlayerNameView.InputField ann";

        public ServicesTests() => Game.SetDeviceLocale("en_US");

        public void Dispose() => Game.SetDeviceLocale(null);

        [Fact]
        public void Job13_Audio_MusicCrossFadesAndSoundsAtTheOptionsVolume()
        {
            var output = Game.Start();
            Game.ShowDebugPanel();
            var audio = Scenes.Get<AudioManager>();
            Game.Run(Ann, "tap MainMenuView.OnGoToOptionsView");
            // The sounds slider is set to 0.5; the tense sound and every logged clip are later
            // expected at 0.50.
            Scenes.Get<OptionsView>().SoundsSlider.value = 0.5f;
            Game.Run("tap OptionsView.OnGoToMainMenu", "tap MainMenuView.OnStartGame", "wait 1");
            Assert.Equal("GameMusic", audio.MusicAudioSource1.clip.name);
            Assert.Equal(0.75f, audio.MusicAudioSource1.volume);
            // One waited second completes the cross-fade, with the game music on the first source
            // at 0.75 and the second source silent.
            Assert.Equal(0f, audio.MusicAudioSource2.volume);

            // Waiting 25 seconds into a question turns the tense sound on, and answering switches
            // it off.
            Game.Run("tap StartGameView.OnStartGame", "wait 25");
            Assert.True(audio.TenseAudioSource.gameObject.activeSelf);
            Game.Run("tap QuestionView.SelectAnswer " + Wrong(), "wait 4");
            Assert.False(audio.TenseAudioSource.gameObject.activeSelf);
            Assert.Equal(0.5f, audio.TenseAudioSource.volume);

            // Waiting 35 seconds lets the question time out; the jump to question 10 and a correct
            // answer then end the lesson with a new rank.
            Game.Run("tap StartGameView.OnStartGame", "wait 35", "tap DebugManager.Set10Question", "tap StartGameView.OnStartGame");
            Game.Run("tap QuestionView.SelectAnswer " + Correct(), "wait 4", "tap NewRankView.Continue");
            Logged(output, new[] { "WrongAnswer", "KQUnchanged", "TimeUp", "CorrectAnswer", "KQUp", "Audio", "ButtonClick" }.Select(a => $"SoundsAudioSource: play once {a}Clip at volume 0.50").ToArray());
            Logged(output, "MusicAudioSource1: fade to volume 0.75", "TenseAudioSource: play TenseSound at volume 0.50");
        }

        [Fact]
        public void Job14_TextUpdate_NewTextsLinksRanksAndAdOrder()
        {
            // Sets the second rank's threshold to 3 and swaps the two ad names through the
            // placeholder X, so the log must show them in reverse order.
            var csv = NewTexts().Replace("Rank02;1,5;1,5;1,5", "Rank02;3;3;3").Replace("TapDaq", "X").Replace("AddApptr", "TapDaq").Replace(";X", ";AddApptr");
            RunWithServer(() => csv, output =>
            {
                // The start text changes only once the downloaded table is applied, so the test
                // waits for that before going on.
                WaitFor(() => StartText() == "Start now");
                Game.Run(Ann, "tap MainMenuView.OnGoToOtherGamesView", "tap OtherGamesView.OpenProduct OtherGameItem.mathtrainer");

                Assert.Equal("Start now", TextOf(Scenes.Get<MainMenuView>().StartGameLocalize));
                Assert.Equal(3, UserProfiles.UserRanksPool.UserRanks[1].SuccessPercentToGet);
                Logged(output, "First ad: AddApptr, other ad: TapDaq.", "OpenURL: https://store2.example/ios/us/mathtrainer");
            }, Resource("regionlinks").Replace("store.example", "store2.example"));
        }

        [Fact]
        public void Job14_TextUpdate_OnAnErrorTheGameKeepsItsTexts()
        {
            // A null body makes the server answer 500, and the game keeps its shipped start text.
            RunWithServer(() => null, output =>
            {
                WaitFor(() => output.ToString().Contains("Strings loading error: 500"));
                Game.Run(Ann);

                Assert.Equal("Start lesson", TextOf(Scenes.Get<MainMenuView>().StartGameLocalize));
            });
        }

        [Fact]
        public void Job16_OtherGames_ItemTextsAndStoreOfTheDeviceRegion()
        {
            // Set before start, this overrides the constructor's en_US, so the German item texts
            // and that region's store link are used.
            Game.SetDeviceLocale("de_DE");
            var output = Game.Start();
            Game.Run(Ann, "tap MainMenuView.OnGoToOtherGamesView", "tap OtherGamesView.OpenProduct OtherGameItem.mathtrainer");

            var math = Commands.Find("OtherGameItem.mathtrainer").GetComponent<OtherGameItem>();
            Assert.Equal("Mathe-Coach", TextOf(math.NameLocalize));
            Assert.Equal("Trainiere jeden Tag Kopfrechnen.", TextOf(math.DescriptionLocalize));
            Logged(output, "OpenURL: https://store.example/ios/de/mathtrainer");
        }

        [Fact]
        public void Job17_Analytics_StartServicesCrashLogAndEvents()
        {
            var first = Game.Start();
            Game.Run(Ann, "quit");
            // The second start reuses the first run's data folder, so the profile and crash log
            // written then are still there.
            var dataPath = Application.persistentDataPath;
            var output = Game.Start(dataPath: dataPath);
            Game.ShowDebugPanel();
            Game.Run("tap DebugManager.BuyMonth");

            Logged(first, "Crashlytics: user " + SystemInfo.deviceUniqueIdentifier, "GoogleAnalytics: StartSession", "Facebook: Init");
            Logged(output, "Analytics event: Active Profile Stats Average KQ=0, Highest KQ=0", "Analytics event: TryMonthClicked");
            // The crash log is a file in the data folder that holds the game-state load line.
            Assert.Contains("Game state is loaded.", File.ReadAllLines(dataPath + "/crashlytics.log"));
        }

        [Fact]
        public void Job18_DebugPanel_SubscriptionAdsLessonRankAndQuality()
        {
            var output = Game.Start();
            Game.ShowDebugPanel();
            var quality = Scenes.Get<DebugManager>().QualitySettingsText;
            Game.Run(Ann, "tap DebugManager.DoPurchase");
            Assert.True(Scenes.Get<GameState>().HasSubscription);
            Game.Run("tap DebugManager.ResetPurchase");
            // The reset shows in the stored preferences, where the subscription flag is kept as
            // the string False.
            Assert.Equal("False", PlayerPrefs.GetString("__entity.GameState.__single.HasSubscription"));

            // Each debug button is tapped once in turn; the log lines checked below show their
            // effects.
            Game.Run(new[] { "BuyMonth", "RestorePurchases", "DeactivateAds", "ActivateAds", "ShowTapdaqInterstitial", "ShowAATKitInterstitial", "RaiseException", "MoveLastFreeLessonDateToYesterday", "SetLesson 7", "SetFastestQuality" }
                .Select(a => "tap DebugManager." + a).ToArray());
            Assert.Equal("Quality settings: Fastest", quality.text);
            Game.Run("tap DebugManager.SetSimpleQuality", "tap MainMenuView.OnStartGame", "tap StartGameView.OnStartGame");
            Game.Run("tap QuestionView.SelectAnswer " + Wrong(), "tap DebugManager.ShowNewRank", "wait 3", "tap DebugManager.Set10Question");
            Assert.Equal("Quality settings: Simple", quality.text);
            Assert.True(Scenes.Get<NewRankView>().IsActive);
            Assert.Equal(7, UserProfiles.Current.Lesson.Number);
            Assert.Equal(10, UserProfiles.Current.Lesson.QuestionNumber);
            Assert.Equal(DateTime.Now.Date.AddDays(-1), UserProfiles.Current.LastFreeLessonDate);
            Logged(output, "IAP. OnPurchaseFailed", "Not supported on this platform", "RemovePlacementFromView BannerPlacement",
                "AddPlacementToView BannerPlacement", "Tapdaq: ShowInterstitial", "ShowPlacement FullscreenPlacement", "Manual exception");
        }

        [Fact]
        public void Job20_SmallParts_MenuPartsFollowPointerAndLanguage()
        {
            var output = Game.Start();
            Game.Run(Ann);
            var images = Scenes.Get<LocalizedImages>();
            var ripple = Scenes.Get<RippleEffect>();
            // A pointer press shows the ripple root at once.
            ripple.OnPointerDown(new PointerEventData());
            Assert.True(ripple.RippleEffectRoot.activeSelf);

            Game.ShowDebugPanel();
            Game.Run("tap SetLanguage.German.ApplyLanguage");
            // UnityStopWatch logs a line containing ", Lookup: "; switching to German also swaps
            // the first localized image to the second sprite.
            UnityStopWatch.Run("Lookup", () => Assert.Equal("Lektion starten", ScriptLocalization.Get("main_menu_button_start_game")));
            Assert.Equal("German", LocalizationManager.CurrentLanguage);
            Assert.Same(images.LocalizationSprites[1], images.ImagesToLocalize[0].sprite);
            Logged(output, ", Lookup: ");
        }

        [Fact]
        public void Job20_SmallParts_LessonResultModeAndTrainerTint()
        {
            Game.Start();
            Game.ShowDebugPanel();
            Game.Run(Ann, "tap MainMenuView.OnStartGame", "tap DebugManager.Set10Question", "tap StartGameView.OnStartGame");
            // The icon is taken from the current question's category while the lesson is still
            // running.
            var icon = Scenes.Get<KnowledgeTrainerView>().Icons[(int)UserProfiles.Current.Lesson.CurrentQuestion.Category].GetComponent<Button>();
            Game.Run("tap QuestionView.SelectAnswer " + Wrong(), "wait 4");
            // After a wrong last answer the result view shows the next-lesson button and hides the
            // offer.
            Assert.True(Commands.Find("NextLessonButton").activeSelf);
            Assert.False(Commands.Find("OfferButton").activeSelf);

            Game.Run("tap LessonResultView.GoToMainMenu", "tap MainMenuView.OnGoToKnowledgeTrainer");
            icon.onClick.Invoke();
            // A clicked icon keeps its pressed colour until the trainer is left; on return it is
            // white again.
            Assert.Equal(icon.colors.pressedColor, icon.GetComponent<Image>().color);
            Game.Run("tap KnowledgeTrainerView.OnGoToMainMenu", "tap MainMenuView.OnGoToKnowledgeTrainer");
            Assert.Equal(Color.white, icon.GetComponent<Image>().color);
        }

        [Fact]
        public void Job20_SmallParts_StarRatingOnIOSAndPopupsHide()
        {
            Game.Start();
            Game.Run(Ann, "tap MainMenuView.OnGoToOptionsView");
            Assert.False(Commands.Find("StarRating").activeSelf);

            // A second start, on a new data folder for iPhone, shows the star rating that the
            // Android start hid.
            Game.Start(RuntimePlatform.IPhonePlayer);
            Game.Run(Ann, "tap MainMenuView.OnGoToOptionsView");
            Assert.True(Commands.Find("StarRating").activeSelf);

            var notification = Scenes.Get<NotificationPopup>();
            notification.Show("News", "Hello");
            // OK hides the notification; deleting the profile opens a confirmation, and confirming
            // empties the first profile slot.
            Game.Run("tap NotificationPopup.OnOK", "tap OptionsView.OnGoToProfilesView", "tap ProfilesView.OnDeleteProfile");
            Assert.False(notification.IsActive());
            Assert.True(Scenes.Get<ConfirmationPopup>().IsActive());
            Game.Run("tap ConfirmationPopup.OnConfirm");
            Assert.False(Scenes.Get<ConfirmationPopup>().IsActive());
            Assert.Equal(UserProfileType.Empty, UserProfiles.All[0].Type);
        }

        private static int Correct() => UserProfiles.Current.Lesson.CurrentQuestion.GetCorrectAnswerIndex();

        /// <summary>
        /// (index + 1) % 4 is never the correct index among four answers.
        /// </summary>
        private static int Wrong() => (Correct() + 1) % 4;

        private static void Logged(StringWriter output, params string[] lines) => Assert.All(lines, a => Assert.Contains(a, output.ToString()));

        private static string TextOf(Component localize) => localize.GetComponent<Text>().text;

        private static string StartText() => LocalizationManager.GetTermTranslation("main_menu_button_start_game");

        private static string NewTexts() => Resource("Localizable_strings_DE_EN_FR_Unity").Replace(";Start lesson;", ";Start now;");

        private static string Resource(string name) => Resources.Load<TextAsset>(name).text;

        /// <summary>
        /// Polls for up to ten seconds of wall time; each round advances the game one second and
        /// sleeps 50 ms so the background server can answer.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Game.Run("wait 1");
                Task.Delay(50).Wait();
            }

            Assert.True(condition());
        }

        private static void RunWithServer(Func<string> csv, Action<StringWriter> test, string links = null)
        {
            links ??= Resource("regionlinks");
            // A listener on port 0 is given a free port by the system and is stopped at once so
            // that HttpListener can bind to it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var context = await server.GetContextAsync();
                    var path = context.Request.Url.AbsolutePath;
                    // Paths ending in .txt get the body 2 and .json gets the region links; any
                    // other path gets csv(), called anew for each request. A null body is sent
                    // empty with status 500.
                    var body = path.EndsWith(".txt") ? "2" : path.EndsWith(".json") ? links : csv();
                    context.Response.StatusCode = body == null ? 500 : 200;
                    context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(body ?? ""));
                    context.Response.Close();
                }
            });
            // Maps both host names to the local server; finally clears the variable and stops the
            // server so later tests reach neither.
            Environment.SetEnvironmentVariable("WWW_HOSTS", "appfiles.example=http://127.0.0.1:" + port + ",applinks.example=http://127.0.0.1:" + port);
            try
            {
                test(Game.Start());
            }
            finally
            {
                Environment.SetEnvironmentVariable("WWW_HOSTS", null);
                server.Stop();
            }
        }
    }
}
