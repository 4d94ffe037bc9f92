/*
 * Drives the game end to end through a scripted harness. Game.Start boots it and returns captured
 * output, Game.Run and Commands.Run feed typed, tapped, waited and quit commands, and Scenes.Get
 * fetches live views whose state the tests assert. Several tests quit and then start again with
 * the same persistent data path, so saved PlayerPrefs and files carry into the second run.
 * Game.OnDevice wraps a test in a device locale. The private helpers answer the shown question
 * right or wrong, and read the text behind a localisation component.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Assets.Scripts.Managers;
using Assets.Scripts.Views;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shares the Game collection with ViewJobsTests, so xUnit runs these tests one after another
    /// rather than in parallel; they all touch the same static Game, Scenes and UserProfiles state.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void Job01_StartUp_SavedLanguageWinsOverTheDeviceAndDefaultFilesAreCopiedOnce()
        {
            Game.OnDevice("fr_FR", () =>
            {
                // The first start on fresh storage shows name entry, uses the French device locale
                // for the splash screen and writes the version file with "1".
                var output = Game.Start();

                Assert.True(Scenes.Get<GetPlayerNameView>().IsActive);
                Assert.Contains("Static splash screen language: French", output.ToString());
                // Counts the copy messages: exactly three means each default file is copied once
                // on first launch.
                Assert.Equal(3, Regex.Matches(output.ToString(), "Copy default file").Count);
                var dataPath = Application.persistentDataPath;
                var versionFile = Path.Combine(dataPath, "knowledgetrainer_unity_localisation_version.txt");
                Assert.Equal("1", File.ReadAllText(versionFile));

                // Naming the player before quitting saves a profile, so the second start can skip
                // name entry.
                Game.Run("type GetPlayerNameView.InputField ann", "quit");
                // Raises the stored version to 5; the second start must neither copy the defaults
                // again nor write the file back to "1".
                File.WriteAllText(versionFile, "5");
                // With the changed flag set, the saved German must beat the French device locale
                // on the next start.
                PlayerPrefs.SetString("__entity.GameState.__single.LanguageWasChanged", "True");
                PlayerPrefs.SetString("__entity.GameState.__single.CurrentLanguage", "German");
                PlayerPrefs.Save();
                // Reusing dataPath points the restart at the files written by the first run.
                output = Game.Start(dataPath: dataPath);

                Assert.Contains("Static splash screen language: German", output.ToString());
                Assert.DoesNotContain("Copy default file", output.ToString());
                Assert.Equal("5", File.ReadAllText(versionFile));
                Assert.True(Scenes.Get<MainMenuView>().IsActive);
                Assert.Equal(LanguageEnum.German, UserProfiles.Current.Language);
                Assert.Equal("Lektion starten", TextOf(Scenes.Get<MainMenuView>().StartGameLocalize));
            });
        }

        [Fact]
        public void Job01_StartUp_QuestionLeftOpenIsShownAsATimeOut()
        {
            Game.OnDevice("en_US", () =>
            {
                Game.Start();
                // Quits while the first question is still open, before any answer is given.
                Game.Run("type GetPlayerNameView.InputField ann", "tap MainMenuView.OnStartGame", "tap StartGameView.OnStartGame", "quit");
                // Keeps the open question so its pool entry can be checked after the restart.
                var question = UserProfiles.Current.Lesson.CurrentQuestion.Question;

                // On restart the open question is settled as a time-out and the app goes straight
                // to the result view, never printing the main menu.
                var output = Game.Start(dataPath: Application.persistentDataPath);

                Assert.True(Scenes.Get<ResultView>().IsActive);
                Assert.DoesNotContain("== MainMenuView ==", output.ToString());
                Assert.Equal("Time's up!", TextOf(Scenes.Get<ResultView>().MotivationTextLocalize));
                Assert.Equal(AnswerResult.TimeOut, UserProfiles.Current.Lesson.LastQuestionResult.AnswerResult);
                // A time-out counts as a wrong answer in the question pool.
                Assert.Equal(AnswerState.Wrong, UserProfiles.Current.UserQuestionsPool.Questions[question.Id].AnswerState);
                Assert.False(UserProfiles.Current.IsAnswering);

                // The result view stays for four seconds, then the start view of question 2 is
                // shown.
                Game.Run("wait 4");

                Assert.Equal("Question 2", Scenes.Get<StartGameView>().QuestionTextComponent.text);
            });
        }

        [Fact]
        public void Job02_FirstProfile_TypedNameOpensTheMainMenuWithIt()
        {
            var output = Game.Start();

            // An empty name and a thirteen-letter name are both refused: the view stays and every
            // profile slot is still Empty.
            Commands.Run("type GetPlayerNameView.InputField ");
            Commands.Run("type GetPlayerNameView.InputField abcdefghijklm");

            Assert.True(Scenes.Get<GetPlayerNameView>().IsActive);
            Assert.All(UserProfiles.All, a => Assert.Equal(UserProfileType.Empty, a.Type));

            // The lower-case "ann" is shown as "Ann".
            Commands.Run("type GetPlayerNameView.InputField ann");

            Assert.True(Scenes.Get<Assets.Scripts.Views.MainMenuView>().IsActive);
            Assert.Equal("Ann", Scenes.Get<Assets.Scripts.Views.MainMenuView>().Name.text);
            Assert.Contains("== MainMenuView ==", output.ToString());
            var profile = UserProfiles.All[0];
            Assert.Same(profile, UserProfiles.Current.UserProfile);
            // The new profile fills slot 1 and becomes the current profile, and both ids are saved
            // in PlayerPrefs.
            Assert.Equal(profile.Id, PlayerPrefs.GetString("__entity.GameState.__single.Profile1Id"));
            Assert.Equal(profile.Id, PlayerPrefs.GetString("__entity.GameState.__single.CurrentUserProfileId"));
            // One language profile per supported language; both sides are sorted so key order does
            // not matter.
            Assert.Equal(new[] { LanguageEnum.English, LanguageEnum.French, LanguageEnum.German }.OrderBy(a => a), profile.LanguageProfiles.Keys.OrderBy(a => a));
            Assert.All(profile.LanguageProfiles.Values, a => Assert.Equal("1", PlayerPrefs.GetString("__entity.LanguageProfile." + a.Id + ".LessonNumber")));
        }

        [Fact]
        public void Job03_MainMenu_ShowsTheProfileAndBackSendsTheAppToTheBackground()
        {
            Game.OnDevice("en_US", () =>
            {
                var output = Game.Start();
                Game.ShowDebugPanel();
                // The debug panel jumps to lesson 4; the first "back" leaves the start view for
                // the main menu.
                Game.Run("type GetPlayerNameView.InputField ann", "tap MainMenuView.OnStartGame", "tap DebugManager.SetLesson 4", "back");

                var menu = Scenes.Get<MainMenuView>();
                Assert.True(menu.IsActive);
                Assert.Equal("Ann", menu.Name.text);
                Assert.Equal("Beginner", TextOf(menu.RankLocalize));
                Assert.Equal("4", menu.LessonNumber.text);
                Assert.Equal("Start lesson", TextOf(menu.StartGameLocalize));

                // Remembers how much output exists so only text printed after the second "back" is
                // searched.
                var printed = output.ToString().Length;
                Game.Run("back");

                // Back on the main menu asks Android to move the app to the background, and the
                // menu stays active.
                Assert.Contains("Android: com.unity3d.player.UnityPlayer.currentActivity.moveTaskToBack(True)", output.ToString().Substring(printed));
                Assert.True(menu.IsActive);
            });
        }

        [Fact]
        public void Job04_StandardLesson_TenAnswersEndOnTheLessonResult()
        {
            Game.OnDevice("en_US", () =>
            {
                var output = Game.Start();
                Game.Run("type GetPlayerNameView.InputField ann", "tap MainMenuView.OnStartGame");

                var startGame = Scenes.Get<StartGameView>();
                Assert.Equal("Lesson 1", startGame.LessonTextComponent.text);
                Assert.Equal("Question 1", startGame.QuestionTextComponent.text);

                Game.Run("tap StartGameView.OnStartGame");

                var question = UserProfiles.Current.Lesson.CurrentQuestion;
                var questionView = Scenes.Get<QuestionView>();
                Assert.True(questionView.IsActive);
                Assert.Equal(question.Question.Text, questionView.QuestionTextComponent.text);
                Assert.Equal(
                    new[] { question.Question.CorrectAnswer, question.Question.Answer2, question.Question.Answer3, question.Question.Answer4 }.OrderBy(a => a),
                    questionView.AnswersTextComponents.Select(a => a.text).OrderBy(a => a));

                // After 29 seconds the question is still open; the 30th second ends it as a
                // time-out.
                Game.Run("wait 29");
                Assert.True(questionView.IsActive);
                Game.Run("wait 1");

                Assert.Contains("play once TimeUpClip", output.ToString());
                Assert.True(Scenes.Get<ResultView>().IsActive);
                Assert.Equal("Time's up!", TextOf(Scenes.Get<ResultView>().MotivationTextLocalize));

                Game.Run("wait 4");
                Assert.Equal("Question 2", startGame.QuestionTextComponent.text);
                // Questions 2 to 10: i <= 7 answers 2–7 correctly (six) and 8–10 wrongly (three),
                // which with the timed-out first question gives 6/10.
                for (var i = 2; i <= 10; i++)
                {
                    Answer(i <= 7);
                }

                Assert.True(Scenes.Get<LessonResultView>().IsActive);
                Assert.Equal("Results of lesson 1", Scenes.Get<LessonResultView>().LessonResult.text);
                Assert.Equal("6/10", Scenes.Get<LessonResultView>().CorrectQuestions.text);
                // The progress file is named after player and language; its six "|1" lines and
                // four "|2" lines match the correct and wrong answers.
                var progress = File.ReadAllLines(Directory.GetFiles(Application.persistentDataPath, "Ann-*-English.txt").Single());
                Assert.Equal(6, progress.Count(a => a.EndsWith("|1")));
                Assert.Equal(4, progress.Count(a => a.EndsWith("|2")));

                Game.Run("tap LessonResultView.OnGoToNextLesson");

                Assert.True(startGame.IsActive);
                Assert.Equal("Lesson 2", startGame.LessonTextComponent.text);
                Assert.Equal("Question 1", startGame.QuestionTextComponent.text);
            });
        }

        [Fact]
        public void Job05_Resume_TheLessonGoesOnWhereItWasAfterARestart()
        {
            Game.OnDevice("en_US", () =>
            {
                Game.Start();
                Game.ShowDebugPanel();
                // Lesson 3, answered correct, wrong, correct: the streak is 1, the correct count
                // is 2 and question 4 is next.
                Game.Run("type GetPlayerNameView.InputField ann", "tap MainMenuView.OnStartGame", "tap DebugManager.SetLesson 3");
                Answer(true);
                Answer(false);
                Answer(true);
                Game.Run("quit");
                // Captured before the restart so the rebuilt lesson can be compared with it.
                var before = UserProfiles.Current.Lesson;
                var kq = before.KQ.Value;
                var question = before.CurrentQuestion.Question;
                Assert.True(kq > 0);

                Game.Start(dataPath: Application.persistentDataPath);

                var lesson = UserProfiles.Current.Lesson;
                // A new lesson object must be rebuilt from saved data with the same number, KQ,
                // counters and current question.
                Assert.NotSame(before, lesson);
                Assert.Equal(3, lesson.Number);
                Assert.Equal(4, lesson.QuestionNumber);
                Assert.Equal(kq, lesson.KQ.Value);
                Assert.Equal(1, lesson.CorrectAnswersStreak);
                Assert.Equal(2, lesson.CorrectAnswersCount);
                Assert.Equal(question.Id, lesson.CurrentQuestion.Question.Id);
                Assert.Equal("3", Scenes.Get<MainMenuView>().LessonNumber.text);

                Game.Run("tap MainMenuView.OnStartGame");
                Assert.Equal("Question 4", Scenes.Get<StartGameView>().QuestionTextComponent.text);
                Game.Run("tap StartGameView.OnStartGame");

                Assert.Equal(question.Text, Scenes.Get<QuestionView>().QuestionTextComponent.text);
            });
        }

        /// <summary>
        /// Starts the shown question and answers it, going on past the result and a new rank.
        /// </summary>
        private static void Answer(bool correct)
        {
            Game.Run("tap StartGameView.OnStartGame");
            var index = UserProfiles.Current.Lesson.CurrentQuestion.GetCorrectAnswerIndex();
            // A wrong answer takes the next index modulo 4, e.g. correct 3 gives 0; "wait 4" lets
            // the result view pass.
            Game.Run("tap QuestionView.SelectAnswer " + (correct ? index : (index + 1) % 4), "wait 4");
            // A rank-up view can appear after the result; dismissing it leaves the start view
            // ready for the next call.
            if (Scenes.Get<NewRankView>().IsActive)
            {
                Game.Run("tap NewRankView.Continue");
            }
        }

        private static string TextOf(I2.Loc.Localize localize)
        {
            // The Localize component sits on an object with a UI Text, and the displayed string is
            // read from that Text.
            return localize.GetComponent<Text>().text;
        }
    }
}
