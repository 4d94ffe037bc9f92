/*
 * Exercises the trainer, statistics, options and profile views with the same scripted harness,
 * each test starting the game afresh. xUnit creates a new instance for every test, so the
 * constructor's en_US locale and its clearing in Dispose bracket each test. ToProfiles is the
 * command path from name entry to the profiles view. Answer here returns the command text instead
 * of running it, so it can be sent in one Run call with waits or other taps.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Managers;
using Assets.Scripts.Views;
using Assets.Scripts.Views.IOS;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class ViewJobsTests : IDisposable
    {
        /// <summary>
        /// Typed on first launch, this creates the profile "Ann" and opens the main menu.
        /// </summary>
        private const string Ann = "type GetPlayerNameView.InputField ann";
        private static readonly string[] ToProfiles = { Ann, "tap MainMenuView.OnGoToOptionsView", "tap OptionsView.OnGoToProfilesView" };

        public ViewJobsTests()
        {
            Game.SetDeviceLocale("en_US");
        }

        public void Dispose()
        {
            // Clears the locale set in the constructor once the test ends.
            Game.SetDeviceLocale(null);
        }

        [Fact]
        public void Job06_Trainer_WrongAnswerIsPractisedUntilNoneRemain()
        {
            Game.Start();
            Game.Run(Ann, "tap MainMenuView.OnStartGame", "tap StartGameView.OnStartGame");
            var category = UserProfiles.Current.Lesson.CurrentQuestion.Category;
            // A different category, wrapping modulo 10: category 9 gives 0.
            var other = (int)(category + 1) % 10;
            // One wrong answer, then back through the main menu to the trainer.
            Game.Run(Answer(false), "wait 4", "tap StartGameView.OnGoToMainMenu", "tap MainMenuView.OnGoToKnowledgeTrainer");

            var trainer = Scenes.Get<KnowledgeTrainerView>();
            Assert.Equal("1 question answered wrong", trainer.Messages[(int)category].text);
            Assert.Equal("All questions answered correctly", trainer.Messages[other].text);
            // Only a category with wrong answers can be chosen; tapping the other one keeps the
            // trainer shown.
            Assert.True(trainer.Icons[(int)category].GetComponent<Button>().interactable);
            Assert.False(trainer.Icons[other].GetComponent<Button>().interactable);
            Game.Run("tap KnowledgeTrainerView.OnCategorySelected " + other);
            Assert.True(trainer.IsActive);

            Game.Run("tap KnowledgeTrainerView.OnCategorySelected " + (int)category);
            Assert.True(Scenes.Get<StartGameView>().IsActive);
            Game.Run("tap StartGameView.OnStartGame");
            Assert.True(Scenes.Get<QuestionView>().IsActive);
            Assert.Equal(category, UserProfiles.Current.Lesson.CurrentQuestion.Category);

            // A wrong answer in the trainer leaves that question to practise and shows the
            // improve-lesson result.
            Game.Run(Answer(false));
            var result = Scenes.Get<ImproveLessonResultView>();
            Assert.True(result.IsActive);
            Assert.Equal("1 question left to practise", result.RemainedQuestionsText.text);
            // Three seconds on the result, then the same question again, answered correctly this
            // time.
            Game.Run("wait 3", "tap StartGameView.OnStartGame");
            Game.Run(Answer(true));

            Assert.Equal("All questions in this category are now correct!", result.RemainedQuestionsText.text);
            // The Continue tap passes the rank-up view back to the trainer, where the category now
            // has nothing to practise.
            Game.Run("wait 3", "tap NewRankView.Continue");
            Assert.True(trainer.IsActive);
            Assert.False(trainer.Icons[(int)category].GetComponent<Button>().interactable);
        }

        [Fact]
        public void Job07_Statistics_KQAndCategoriesFromStrongestToWeakest()
        {
            Game.Start();
            Game.ShowDebugPanel();
            // Set10Question jumps to question 10, so one answer ends lesson 1.
            Game.Run(Ann, "tap MainMenuView.OnStartGame", "tap DebugManager.Set10Question", "tap StartGameView.OnStartGame");
            Game.Run(Answer(true), "wait 4", "tap NewRankView.Continue", "tap LessonResultView.OnGoToNextLesson");
            // The KQ of lesson 1, which was answered correctly; lesson 2 then ends with a wrong
            // answer.
            var kq = UserProfiles.Current.Lesson.LastLessonResult.KQ;
            Game.Run("tap DebugManager.Set10Question", "tap StartGameView.OnStartGame");
            Game.Run(Answer(false), "wait 4");
            var questions = UserProfiles.Current.UserQuestionsPool.Questions.Values.ToList();
            // Clears every answer state, then sets a few per category: C is correct, W is wrong.
            questions.ForEach(a => a.AnswerState = AnswerState.None);
            foreach (var (category, states) in new[] { (Category.Politics, "C"), (Category.Music, "CCW"), (Category.Sports, "CW") })
            {
                var inCategory = questions.Where(a => a.Category == category).ToList();
                for (var i = 0; i < states.Length; i++)
                {
                    inCategory[i].AnswerState = states[i] == 'C' ? AnswerState.Correct : AnswerState.Wrong;
                }
            }

            Game.Run("tap LessonResultView.GoToMainMenu", "tap MainMenuView.OnGoToStatisticsView");

            var statistics = Scenes.Get<StatisticsView>();
            Assert.True(kq > 0);
            Assert.Equal("HIGHEST KQ\nAVERAGE KQ", statistics.SummaryLeft.text);
            // Highest is lesson 1's KQ and the expected average is half of it, both with one
            // decimal place.
            Assert.Equal(string.Format("{0:F1}\n{1:F1}", kq, kq / 2), statistics.SummaryRight.text);
            Assert.Equal("POLITICS\nMUSIC\nSPORTS", statistics.Left1.text);
            // Politics 1/1 = 100 %, Music 2/3 shown as 66 %, Sports 1/2 = 50 %, ordered strongest
            // first.
            Assert.Equal("100 %\n66 %\n50 %\n", statistics.Right1.text);
            // The seven categories without answers follow in the other two columns.
            Assert.Equal("SCIENCE\nGEOGRAPHY\nFILM\nHISTORY", statistics.Left2.text);
            Assert.Equal("ART & LITERATURE\nTECHNOLOGY\nMISCELLANEOUS", statistics.Left3.text);
        }

        [Fact]
        public void Job08_Options_SlidersSaveTheVolumeAndApplyItToTheAudio()
        {
            Game.Start();
            var dataPath = Application.persistentDataPath;
            Game.Run(Ann, "tap MainMenuView.OnGoToOptionsView");
            var options = Scenes.Get<OptionsView>();
            // Setting the slider values directly is enough for the view to apply them.
            options.MusicSlider.value = 0.3f;
            options.SoundsSlider.value = 0f;

            var audio = Scenes.Get<AudioManager>();
            // Of the two music sources, picks the one playing the options' background clip and
            // reads its volume.
            float Music() => new[] { audio.MusicAudioSource1, audio.MusicAudioSource2 }.Single(a => a.clip == options.BackgroundMusic).volume;
            Assert.Equal(0.3f, Music());

            // Quits and restarts on the same data so the slider values must come back from
            // storage.
            Game.Run("quit");
            Game.Start(dataPath: dataPath);
            Game.Run("tap MainMenuView.OnGoToOptionsView");
            options = Scenes.Get<OptionsView>();
            audio = Scenes.Get<AudioManager>();
            Assert.Equal(0.3f, options.MusicSlider.value);
            Assert.Equal(0.3f, Music());
            Assert.Equal(0f, audio.SoundsAudioSource.volume);
        }

        [Fact]
        public void Job08_Options_StarRatingOnIOSOffersMailOrTheStore()
        {
            // The en_GB locale shows up as "gb" in the store link.
            Game.SetDeviceLocale("en_GB");
            var output = Game.Start(RuntimePlatform.IPhonePlayer);
            Game.Run(Ann, "tap MainMenuView.OnGoToOptionsView");
            var options = Scenes.Get<OptionsView>();

            // Four stars offer the mail button and lock the other buttons; the mail link is opened
            // with a prefilled subject.
            Game.Run("tap OptionsView.OnStarSelected 4", "tap OptionsView.OnEmailCustomerServiceSelected");
            Assert.Equal(new[] { true, true, true, true, false }, options.Stars.Select(a => a.activeSelf));
            Assert.True(options.EmailButton.activeSelf);
            Assert.False(options.RateButton.activeSelf);
            Assert.All(options.LockButtons, a => Assert.False(a.interactable));
            Assert.Contains("Application.OpenURL: mailto:support@quiz.example?subject=Quiz%20Coach%20support%20request&body=", output.ToString());
            // Device model and app version are URL-encoded into the mail body: spaces as %20, the
            // line break as %0A.
            Assert.Contains(("Device: " + SystemInfo.deviceModel + "\nApp version: " + Application.version).Replace(" ", "%20").Replace("\n", "%0A"), output.ToString());

            // Closing the feedback hides it and unlocks the buttons.
            Game.Run("tap OptionsView.OnNowThanksSelected");
            Assert.False(options.FeedbackAnimator.gameObject.activeSelf);
            Assert.All(options.LockButtons, a => Assert.True(a.interactable));

            // Five stars offer the store instead of mail.
            Game.Run("tap OptionsView.OnStarSelected 5", "tap OptionsView.OnRateApplication");
            Assert.True(options.RateButton.activeSelf);
            Assert.False(options.EmailButton.activeSelf);
            Assert.Contains("Application.OpenURL: https://store.example/ios/gb/quizcoach", output.ToString());
        }

        [Fact]
        public void Job09_Profiles_CreateRenameDeleteAndLeaveWithTheSelectedOne()
        {
            Game.Start();
            Game.Run(ToProfiles);
            var profiles = Scenes.Get<ProfilesView>();
            // Empty slots 1 and 2 are named by typing after selecting them; the last one named
            // becomes current.
            Game.Run("tap ProfilesView.SelectProfile 1", "type ProfilesView.InputField bob", "tap ProfilesView.SelectProfile 2", "type ProfilesView.InputField cid");
            Assert.Equal("Cid", UserProfiles.Current.UserProfile.Name);
            // Typing again renames the selected profile and saves the new name.
            Game.Run("type ProfilesView.InputField carl");
            Assert.Equal(new[] { "Ann", "Bob", "Carl" }, profiles.ButtonsTexts.Select(a => a.text));
            Assert.Equal("Carl", PlayerPrefs.GetString("__entity.UserProfile." + UserProfiles.All[2].Id + ".Name"));

            // Delete only asks first; the name stays until the popup is confirmed.
            Game.Run("tap ProfilesView.OnDeleteProfile");
            Assert.True(Scenes.Get<ConfirmationPopup>().IsActive());
            Assert.Equal("Carl", profiles.ButtonsTexts[2].text);
            Game.Run("tap ConfirmationPopup.OnConfirm");
            // The emptied slot shows "Profile 3" and the current profile falls back to Ann.
            Assert.Equal(new[] { "Ann", "Bob", "Profile 3" }, profiles.ButtonsTexts.Select(a => a.text));
            Assert.Equal("Ann", UserProfiles.Current.UserProfile.Name);

            Game.Run("tap ProfilesView.OnGoToOptions");
            Assert.Equal("Enter name", profiles.InputField.text);
            // Selecting Bob and leaving opens the options and saves Bob as the current profile.
            Game.Run("tap ProfilesView.SelectProfile 1", "tap ProfilesView.OnGoToOptions");
            Assert.True(Scenes.Get<OptionsView>().IsActive);
            Assert.Equal("Bob", UserProfiles.Current.UserProfile.Name);
            Assert.Equal(UserProfiles.All[1].Id, PlayerPrefs.GetString("__entity.GameState.__single.CurrentUserProfileId"));
        }

        [Fact]
        public void Job09_Profiles_AndroidLanguageButtonsSwitchAndSaveTheLanguage()
        {
            Game.Start();
            Game.Run(ToProfiles);
            Game.Run("tap LanguageSelectControl.SelectLanguage LanguageButton.German", "tap ProfilesView.OnGoToOptions", "tap OptionsView.OnGoToMainMenu");

            Assert.Equal("German", PlayerPrefs.GetString("__entity.GameState.__single.CurrentLanguage"));
            // The changed flag is saved along with the language, so later starts keep German over
            // the device locale.
            Assert.Equal("True", PlayerPrefs.GetString("__entity.GameState.__single.LanguageWasChanged"));
            Assert.Equal(LanguageEnum.German, UserProfiles.Current.Language);
            Assert.Equal("Lektion starten", Scenes.Get<MainMenuView>().StartGameLocalize.GetComponent<Text>().text);
        }

        [Fact]
        public void Job09_Profiles_FocusingTheNameOnIOSDimsTheOtherButtons()
        {
            Game.Start(RuntimePlatform.IPhonePlayer);
            Game.Run(ToProfiles);
            var editMode = Scenes.Get<ProfilesViewEditMode>();

            // Focusing the name field dims the other buttons and disables back and delete; the
            // short wait lets the view react.
            editMode.InputField.ActivateInputField();
            Game.Run("wait 0.1");
            Assert.All(editMode.ButtonCanvasGroups, a => Assert.Equal(0.5f, a.alpha));
            Assert.False(editMode.BackButton.interactable);
            Assert.False(editMode.DeleteButton.interactable);

            editMode.InputField.DeactivateInputField();
            Game.Run("wait 0.1");
            Assert.All(editMode.ButtonCanvasGroups, a => Assert.Equal(1f, a.alpha));
            Assert.True(editMode.BackButton.interactable);
            Assert.True(editMode.DeleteButton.interactable);
        }

        private static string Answer(bool correct)
        {
            var index = UserProfiles.Current.Lesson.CurrentQuestion.GetCorrectAnswerIndex();
            // A wrong answer takes the next index modulo 4, e.g. correct 3 gives 0.
            return "tap QuestionView.SelectAnswer " + (correct ? index : (index + 1) % 4);
        }
    }
}
