/*
 * Checks the game rules against the shipped texts and ranks: how the knowledge quotient grows,
 * difficulty steps, which question is picked next, rank thresholds, the views shown after an
 * answer, the daily-lesson rule, and the parsing of strings and region links. Most tests build a
 * profile through NewProfile; the others use a bare session. Answers go straight to the Lesson,
 * and PlayerLoop.Step runs wherever a published event or the end of a lesson must reach its
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Managers;
using Assets.Scripts.Utils.GameEvents;
using Assets.Scripts.Views;
using I2.Loc;
using UnityEngine;
using Xunit;

namespace Tests
{
    [Collection("Game")]
    public class RulesTests
    {
        private static string Strings
        {
            get { return Resources.Load<TextAsset>("Localizable_strings_DE_EN_FR_Unity").text; }
        }

        [Fact]
        public void Kq_GrowsByTimeLevelAndRankOnlyForCorrectAnswersInStandardLessons()
        {
            NewProfile();
            var profile = UserProfiles.Current;
            profile.Rank = UserProfiles.UserRanksPool.UserRanks[2];
            var kq = new KnowledgeQuotient();
            // Traced with time 15, level 3 and the rank at index 2: 15 × 2 / 3 = 10, × 3 = 30, /
            // 1.2 = 25, × 2.65 = 66.25, the same expression checked below with the question's own
            // level.
            kq.UpdateOnCorrectQuestion(15, 3);
            Assert.Equal(66.25, kq.Value, 3);

            var lesson = profile.Lesson;
            var level = lesson.CurrentQuestion.Question.DifficultyLevel;
            Answer(lesson, true);
            Assert.Equal(15 * 2 / 3.0 * level / 1.2 * 2.65, lesson.KQ.Value, 3);
            var standard = lesson.KQ.Value;
            var category = lesson.CurrentQuestion.Question.Category;
            Answer(lesson, false);
            lesson.Type = LessonType.Repeated;
            Answer(lesson, true);
            // A wrong answer, and then a correct one in a Repeated lesson, both leave the KQ at
            // its value after the first standard answer.
            Assert.Equal(standard, lesson.KQ.Value);

            profile.SwitchToImproveKnowledgeLesson(category);
            Answer(profile.Lesson, true);
            Assert.Equal(0f, profile.Lesson.KQ.Value);
        }

        [Fact]
        public void Difficulty_MovesByOneWithinOneToFiveExceptInImproveLessons()
        {
            NewProfile();
            var profile = UserProfiles.Current;
            var levels = new List<int>();
            void Take(bool correct)
            {
                Answer(profile.Lesson, correct);
                levels.Add(profile.DifficultyLevel);
            }

            Take(false);
            Take(true);
            profile.DifficultyLevel = 5;
            Take(true);
            var category = profile.Lesson.CurrentQuestion.Question.Category;
            Take(false);
            profile.SwitchToImproveKnowledgeLesson(category);
            Take(true);

            // Traced: a wrong answer at level 1 stays at 1, a correct one goes to 2, a correct one
            // at the set top 5 stays at 5, a wrong one drops to 4, and a correct one in the
            // improve lesson keeps 4.
            Assert.Equal(new[] { 1, 2, 5, 4, 4 }, levels);
        }

        [Fact]
        public void QuestionChoice_FollowsAnswerStateFreeModeRegionAndLessonType()
        {
            Game.NewSession();
            var gameState = new GameObject("GameState").AddComponent<GameState>();
            var pool = ScriptableObject.CreateInstance<QuestionsPool>();
            // Each question isolates one rule: 1 and 2 are free, default-region level-1 questions,
            // answered correct and wrong; 3 is the same but not free and unanswered; 4 and 5
            // belong to the United Kingdom and Germany; 6 and 7 sit at levels 2 and 3; 8 and 9 are
            // History.
            pool.Questions = new List<Question>
            {
                Science(1, 1, true, Region.Default), Science(2, 1, true, Region.Default), Science(3, 1, false, Region.Default),
                Science(4, 1, true, Region.UnitedKingdom), Science(5, 1, true, Region.Germany), Science(6, 2, true, Region.Default),
                Science(7, 3, true, Region.Default),
                new Question { Id = 8, Category = Category.History, DifficultyLevel = 1, IsForFreeVersion = true },
                new Question { Id = 9, Category = Category.History, DifficultyLevel = 1, IsForFreeVersion = true }
            };
            var questions = new UserQuestionsPool("Ann-1", LanguageEnum.English, pool);
            questions.Questions[1].AnswerState = AnswerState.Correct;
            questions.Questions[2].AnswerState = AnswerState.Wrong;
            questions.Questions[7].AnswerState = AnswerState.Wrong;
            questions.Questions[9].AnswerState = AnswerState.Wrong;
            try
            {
                Game.SetDeviceLocale("de_DE");
                // Without a subscription only free questions count. A German device gets its
                // region's unanswered 5 and a British one gets 4; a French device, with no
                // question for its region, gets the wrong 2 before the correct 1.
                Assert.Equal(new[] { 5 }, Picks(questions, LessonType.Standart, 1));
                Game.SetDeviceLocale("en_GB");
                Assert.Equal(new[] { 4 }, Picks(questions, LessonType.Standart, 1));
                Game.SetDeviceLocale("fr_FR");
                Assert.Equal(new[] { 2 }, Picks(questions, LessonType.Standart, 1));

                // A subscription lets the unanswered non-free 3 in. Repeated lessons draw only the
                // answered 1 and 2, falling back to 6 at level 2. ImproveKnowledge draws wrong
                // Science answers of any level, 2 and 7, but not History's 9.
                gameState.HasSubscription = true;
                Assert.Equal(new[] { 3 }, Picks(questions, LessonType.Standart, 1));
                Assert.Equal(new[] { 1, 2 }, Picks(questions, LessonType.Repeated, 1));
                Assert.Equal(new[] { 6 }, Picks(questions, LessonType.Repeated, 2));
                Assert.Equal(new[] { 2, 7 }, Picks(questions, LessonType.ImproveKnowledge, 1));

                gameState.HasSubscription = false;
                questions.Questions[2].AnswerState = AnswerState.Correct;
                Assert.Equal(new[] { 1, 2 }, Picks(questions, LessonType.Standart, 1));
            }
            finally
            {
                Game.SetDeviceLocale(null);
            }
        }

        [Fact]
        public void Ranks_RiseOnlyByPercentOfCorrectAnswersWithThresholdsFromTheTexts()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // Under German culture the table's "1,5" reads as 1.5, as the first assertion
                // shows.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                NewProfile();
                var ranks = UserProfiles.UserRanksPool.UserRanks;
                Assert.Equal(1.5f, ranks[1].SuccessPercentToGet);
                // The edit raises the second threshold to 2,5 and writes the third as "4%". After
                // SettingsLoaded is published and stepped, the thresholds read 0, 2.5 and 4, so
                // the percent sign is accepted.
                LocalizationStringsUpdater.UpdateStrings(Strings.Replace("Rank02;1,5;1,5;1,5", "Rank02;2,5;2,5;2,5").Replace("Rank03;4;4;4", "Rank03;4%;4%;4%"));
                MetagameEvents.SettingsLoaded.Publish(GameEventArgs.Empty);
                PlayerLoop.Step();
                Assert.Equal(new[] { 0f, 2.5f, 4f }, ranks.Take(3).Select(a => a.SuccessPercentToGet));

                var pool = UserProfiles.UserRanksPool;
                // The pairs land on the thresholds read as a count out of a total: 1 of 50 is 2%,
                // giving Rank01; 1 of 40 is 2.5%, Rank02; 1 of 25 is 4%, Rank03; 30 of 40 is 75%,
                // Rank07.
                var reached = new[] { pool.GetRank(1, 50), pool.GetRank(1, 40), pool.GetRank(1, 25), pool.GetRank(30, 40) };
                Assert.Equal(new[] { "Rank01", "Rank02", "Rank03", "Rank07" }, reached.Select(a => a.Title));

                var profile = UserProfiles.Current;
                SetAll(profile, AnswerState.Correct);
                // RecalculateRank reports only a change: it is true for the first rise and false
                // when repeated. It is also false with all answers wrong, because the rank stays
                // at Rank07.
                Assert.True(profile.RecalculateRank());
                Assert.False(profile.RecalculateRank());
                SetAll(profile, AnswerState.Wrong);
                Assert.False(profile.RecalculateRank());
                Assert.Equal("Rank07", profile.Rank.Title);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Columns: lesson type, language, new rank, lesson completed, free lessons finished,
        /// subscription, and the expected views. In these rows French and German add
        /// AnswerDescriptionView, a new rank adds NewRankView, and a completed lesson adds a result
        /// view. The offer appears only for a completed Repeated lesson with free lessons used up
        /// and no subscription.
        /// </summary>
        [Theory]
        [InlineData(LessonType.Standart, LanguageEnum.English, false, false, false, false, "ResultView StartGameView")]
        [InlineData(LessonType.Standart, LanguageEnum.English, false, true, false, false, "ResultView LessonResultView StartGameView")]
        [InlineData(LessonType.Repeated, LanguageEnum.English, false, true, true, false, "ResultView LessonResultView LessonResultOfferView StartGameView")]
        [InlineData(LessonType.Repeated, LanguageEnum.English, false, false, true, false, "ResultView StartGameView")]
        [InlineData(LessonType.Standart, LanguageEnum.English, false, true, true, true, "ResultView LessonResultView StartGameView")]
        [InlineData(LessonType.Standart, LanguageEnum.English, true, false, false, false, "ResultView NewRankView StartGameView")]
        [InlineData(LessonType.Standart, LanguageEnum.French, false, false, false, false, "ResultView AnswerDescriptionView StartGameView")]
        [InlineData(LessonType.Standart, LanguageEnum.German, true, true, false, false, "ResultView AnswerDescriptionView NewRankView LessonResultView StartGameView")]
        [InlineData(LessonType.ImproveKnowledge, LanguageEnum.English, false, true, false, false, "ImproveLessonResultView KnowledgeTrainerView")]
        [InlineData(LessonType.ImproveKnowledge, LanguageEnum.German, true, false, false, false, "ImproveLessonResultView AnswerDescriptionView NewRankView StartGameView")]
        public void NavigationPath_FollowsLessonTypeLanguageRankAndLessonEnd(
            LessonType type, LanguageEnum language, bool newRank, bool completed, bool freeLessonsFinished, bool subscription, string views)
        {
            NewProfile(language).GameState.HasSubscription = subscription;
            UserProfiles.Current.IsFreeLessonsFinished = freeLessonsFinished;
            var holder = new GameObject("Views");
            // Every public field of the manager is filled with a new component of its own type on
            // the inactive holder, so BuildInternal finds one of each view.
            holder.SetActive(false);
            var manager = holder.AddComponent<NavigationPathManager>();
            foreach (var field in typeof(NavigationPathManager).GetFields())
            {
                field.SetValue(manager, holder.AddComponent(field.FieldType));
            }

            var lesson = new Lesson(1, type, UserProfiles.Current);
            lesson.LastQuestionResult = new QuestionResult { IsNewRank = newRank, IsLessonCompleted = completed };

            Assert.Equal(views, string.Join(" ", manager.BuildInternal(lesson).Views.Select(a => a.GetType().Name)));
        }

        [Fact]
        public void DailyLesson_AnOpenDailyLessonStaysPendingAndASubscriptionEndsTheDailyRule()
        {
            var gameState = NewProfile().GameState;
            var profile = UserProfiles.Current;
            var lesson = profile.Lesson;
            var today = DateTime.Now.Date;
            lesson.Number = 20;
            FinishLesson(lesson);
            // Moving the last free lesson to yesterday and publishing UserProfilesLoaded makes the
            // daily-lesson rule act as on a new day.
            profile.LastFreeLessonDate = today.AddDays(-1);
            ProfilesLoaded();

            FinishLesson(lesson);
            // A timeout after the lesson ends leaves the next lesson started. After the next load
            // it is reported pending as Repeated lesson 21, and finishing it clears the flag and
            // moves on to Standart lesson 22.
            lesson.TakeQuestionTimeOut();
            profile.LastFreeLessonDate = today.AddDays(-1);
            ProfilesLoaded();
            Assert.Equal((true, LessonType.Repeated, 21), (profile.HasPendingDailyLesson, lesson.Type, lesson.Number));
            FinishLesson(lesson);
            Assert.Equal((false, LessonType.Standart, 22), (profile.HasPendingDailyLesson, lesson.Type, lesson.Number));

            // With a subscription, the load keeps the date at yesterday and marks nothing pending.
            gameState.HasSubscription = true;
            FinishLesson(lesson);
            profile.LastFreeLessonDate = today.AddDays(-1);
            ProfilesLoaded();
            Assert.Equal((false, today.AddDays(-1), LessonType.Standart, 23), (profile.HasPendingDailyLesson, profile.LastFreeLessonDate, lesson.Type, lesson.Number));
        }

        [Fact]
        public void Csv_QuotedFieldsKeepSeparatorsAndLineBreaksWhileHeaderCommentsAndEmptyKeysAreDropped()
        {
            Game.NewSession();
            // The line with an empty key comes before the header and is dropped, as are the header
            // and the //Group line. The quoted value keeps its semicolon and line break.
            LocalizationStringsUpdater.UpdateStrings(
                ";lost;verloren;perdu;\nkey;en;de;fr;comment\n//Group;;;;\nmail;\"Hi;\nyou\";Hallo;Salut;note\nend;End;Ende;Fin;\n");

            Assert.Equal(new[] { "mail", "end" }, LocalizationManager.GetTermsList());
            Assert.Equal("Hi;\nyou", LocalizationManager.GetTermTranslation("mail"));
            LocalizationManager.CurrentLanguage = "German";
            Assert.Equal("Ende", LocalizationManager.GetTermTranslation("end"));
        }

        [Fact]
        public void RegionLinks_TheLocaleLinkElseTheDefaultAndNothingForAnUnknownProduct()
        {
            Game.NewSession();
            var manager = new GameObject("ProductLinksManager").AddComponent<ProductLinksManager>();
            const string Links = "{\"products\": [{\"name\": \"quiz\", \"default\": \"https://x/DEFAULT\", \"en_GB\": \"https://x/gb\"}]}";
            // The second load replaces the first, so the default link read back is the second one.
            manager.LoadRegionLinks(Links.Replace("DEFAULT", "old"));
            manager.LoadRegionLinks(Links.Replace("DEFAULT", "us"));
            try
            {
                Game.SetDeviceLocale("en_GB");
                // The British locale finds its own link; an Italian one has none and falls back to
                // the default; an unknown product gets an empty string.
                var british = manager.GetIOSApplicationUrl("quiz");
                Game.SetDeviceLocale("it_IT");
                Assert.Equal(new[] { "https://x/gb", "https://x/us", string.Empty },
                    new[] { british, manager.GetIOSApplicationUrl("quiz"), manager.GetIOSApplicationUrl("other") });
            }
            finally
            {
                Game.SetDeviceLocale(null);
            }
        }

        /// <summary>
        /// Loads the shipped strings and adds the game state in the given language, together with
        /// the navigation and free daily lesson managers, before creating the profile.
        /// </summary>
        private static UserProfiles NewProfile(LanguageEnum language = LanguageEnum.English)
        {
            Game.NewSession();
            LocalizationStringsUpdater.UpdateStrings(Strings);
            var gameState = new GameObject("GameState").AddComponent<GameState>();
            gameState.CurrentLanguage = language;
            new GameObject("NavigationPathManager").AddComponent<NavigationPathManager>();
            new GameObject("FreeDailyLessonManager").AddComponent<FreeDailyLessonManager>();
            return Game.CreateProfile(gameState);
        }

        private static void Answer(Lesson lesson, bool correct)
        {
            // (index + 1) % 4 is never the correct index among four answers; 15 is the answer time
            // used in the KQ trace above.
            var index = lesson.CurrentQuestion.GetCorrectAnswerIndex();
            lesson.TakeQuestionAnswer(correct ? index : (index + 1) % 4, 15, false);
        }

        private static void FinishLesson(Lesson lesson)
        {
            // Jumping to question 10 and timing it out ends the lesson, and the step delivers the
            // end-of-lesson events.
            lesson.QuestionNumber = 10;
            lesson.TakeQuestionTimeOut();
            PlayerLoop.Step();
        }

        private static void ProfilesLoaded()
        {
            MetagameEvents.UserProfilesLoaded.Publish(GameEventArgs.Empty);
            PlayerLoop.Step();
        }

        private static void SetAll(LanguageProfile profile, AnswerState state)
        {
            foreach (var question in profile.UserQuestionsPool.Questions.Values)
            {
                question.AnswerState = state;
            }
        }

        private static Question Science(int id, int level, bool free, Region region)
        {
            return new Question { Id = id, Category = Category.Science, DifficultyLevel = level, IsForFreeVersion = free, Region = region };
        }

        /// <summary>
        /// Forty draws, reduced to sorted distinct ids, show the set a random choice comes from; an
        /// id missed in all forty draws fails the comparison.
        /// </summary>
        private static int[] Picks(UserQuestionsPool questions, LessonType type, int level)
        {
            return Enumerable.Range(0, 40).Select(_ => questions.GetNextQuestion(type, Category.Science, level).Question.Id)
                .Distinct().OrderBy(a => a).ToArray();
        }
    }
}
