/*
 * Tests how a profile's question progress is stored. A helper saves one wrong answer through one
 * UserQuestionsPool and reads it back through a new pool with the same profile name and language,
 * once with the data folder writable and once with the static SD-card flag forced on, where no
 * file may appear. A third test drives TestDataManager to mark every question wrong or correct and
 * to restore the earlier states. Each test opens a new session so files from other tests do not
 * carry over.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Managers;
using Assets.Scripts.Test;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class QuestionsProgressTests
    {
        [Fact]
        public void Job19_ProgressStorage_IsWrittenToTheProfileFileAndReadBackByANewPool()
        {
            var dataPath = Game.NewSession();

            var loaded = SaveAndLoadProgress();

            // The file name joins the profile name and language, and it holds a single line for
            // question 7; the unanswered question 9 is not written.
            Assert.Equal(new[] { "7|2" }, File.ReadAllLines(dataPath + "/Ann-12345-English.txt"));
            Assert.Equal(AnswerState.Wrong, loaded.Questions[7].AnswerState);
            Assert.Equal(AnswerState.None, loaded.Questions[9].AnswerState);
            loaded.DeleteProgress();
            Assert.False(File.Exists(dataPath + "/Ann-12345-English.txt"));
        }

        [Fact]
        public void Job19_ProgressStorage_GoesToPreferencesWhereTheDataFolderCannotBeWritten()
        {
            var dataPath = Game.NewSession();
            // The private static flag is set by reflection and put back to null in finally,
            // because the field is shared by every test in the collection.
            var sdCard = typeof(GameStorage).GetField("_isUseAndroidSdCard", BindingFlags.NonPublic | BindingFlags.Static);
            sdCard.SetValue(null, true);
            try
            {
                var loaded = SaveAndLoadProgress();

                // With the flag set, no file is written, yet the new pool still sees the wrong
                // answer, so the progress was kept somewhere other than the data folder.
                Assert.False(File.Exists(dataPath + "/Ann-12345-English.txt"));
                Assert.Equal(AnswerState.Wrong, loaded.Questions[7].AnswerState);
            }
            finally
            {
                sdCard.SetValue(null, null);
            }
        }

        [Fact]
        public void Job18_DebugPanel_TestDataManagerMarksEveryQuestionAndRestoresTheStoredStates()
        {
            Game.NewSession();
            Game.CreateProfile(new GameObject("GameState").AddComponent<GameState>());
            var pool = UserProfiles.Current.UserQuestionsPool;
            // One question is made correct first, so the restore check can tell a true restore
            // from resetting everything to one state.
            pool.Questions.Values.First().AnswerState = AnswerState.Correct;
            var before = pool.Questions.Values.Select(a => a.AnswerState).ToList();
            var manager = new GameObject("TestDataManager").AddComponent<TestDataManager>();

            manager.MakeAllQuestionsAnswered();
            Assert.All(pool.Questions.Values, a => Assert.Equal(AnswerState.Wrong, a.AnswerState));
            // Even with every question answered, GetNextQuestion still returns one, now a wrong
            // one.
            Assert.Equal(AnswerState.Wrong, pool.GetNextQuestion(LessonType.Standart, Category.Science, 1).AnswerState);

            manager.RestoreQuestionsState();
            Assert.Equal(before, pool.Questions.Values.Select(a => a.AnswerState));

            manager.MakeAllQuestionsAnseredCorrectly();
            Assert.All(pool.Questions.Values, a => Assert.Equal(AnswerState.Correct, a.AnswerState));
            Assert.NotNull(pool.GetNextQuestion(LessonType.Standart, Category.Science, 1));
        }

        /// <summary>
        /// Saves one wrong answer of two questions and loads it into a new pool of the same profile.
        /// </summary>
        private static UserQuestionsPool SaveAndLoadProgress()
        {
            // A hand-built pool of questions 7 and 9 keeps these ids independent of the shipped
            // pools.
            var questionsPool = ScriptableObject.CreateInstance<QuestionsPool>();
            questionsPool.Questions = new List<Question> { new Question { Id = 7 }, new Question { Id = 9 } };
            var saved = new UserQuestionsPool("Ann-12345", LanguageEnum.English, questionsPool);
            saved.Questions[7].AnswerState = AnswerState.Wrong;
            saved.SaveQuestionsProgress();

            // A second pool with the same name and language must read what the first one saved.
            return new UserQuestionsPool("Ann-12345", LanguageEnum.English, questionsPool);
        }
    }
}
