/*
 * Tracks one quiz lesson for a language profile: the question counter, the current question, the
 * answer streak, the correct-answer count and the knowledge quotient (KQ). Callers run
 * StartQuestion and then either TakeQuestionAnswer or TakeQuestionTimeOut. Both feed
 * OnQuestionTaken, which fills a QuestionResult, updates streak, KQ and difficulty, and saves
 * progress. It then loads the next question, or closes the lesson and starts a new one, and
 * finally rebuilds the navigation path. The lesson type picked by SelectType decides which updates
 * run: KQ only for Standart lessons, streak and difficulty for every type except ImproveKnowledge.
 */
using System.Collections.Generic;
using Assets.Scripts.Utils;
using Assets.Scripts.Utils.GameEvents;
using Assets.Scripts.Views;
using UnityEngine;


namespace Assets.Scripts
{
    public class Lesson
    {
        #region Constructors

        /// <summary>
        /// Categories and CurrentQuestion stay unset until InitializeNewLesson runs. The KQ object
        /// created here is reused by every later lesson and is only reset, never replaced.
        /// </summary>
        public Lesson(int lessonNumber, LessonType type, LanguageProfile languageProfile)
        {
            KQ = new KnowledgeQuotient();

            Number = lessonNumber;
            Type = type;
            LanguageProfile = languageProfile;
        }

        #endregion

        #region Properties

        public int Number { get; set; }

        /// <summary>
        /// Refilled with every category in shuffled order each time a new lesson starts.
        /// </summary>
        public List<Category> Categories { get; set; }

        /// <summary>
        /// One-based: GoToNextQuestion increments before fetching, so right after
        /// InitializeNewLesson it is 1.
        /// </summary>
        public int QuestionNumber { get; set; }

        public UserQuestion CurrentQuestion { get; set; }

        public QuestionResult LastQuestionResult { get; set; }

        public LessonResult LastLessonResult { get; set; }

        #region KQ

        public KnowledgeQuotient KQ { get; private set; }

        #endregion

        /// <summary>
        /// Reset to 0 on any wrong or timed-out answer, and left untouched during ImproveKnowledge
        /// lessons.
        /// </summary>
        public int CorrectAnswersStreak { get; set; }

        public int CorrectAnswersCount { get; set; }

        public LessonType Type { get; set; }

        /// <summary>
        /// An ImproveKnowledge lesson completes once the profile reports no wrong answers left in
        /// this category.
        /// </summary>
        public Category ImproveKnowledgeCategory { get; set; }

        #endregion

        public LanguageProfile LanguageProfile { get; private set; }

        #region Navigation

        /// <summary>
        /// Rebuilt as the last step of every taken question, so it reflects the updated lesson
        /// state.
        /// </summary>
        public NavigationPath NavigationPath { get; private set; }

        #endregion

        /// <summary>
        /// Counters and KQ are zeroed before SelectType runs, and question 1 is loaded last.
        /// SelectType may consume a pending daily lesson.
        /// </summary>
        public void InitializeNewLesson()
        {
            Categories = CategoryUtils.GetAll();
            GameRandom.Shuffle(Categories);

            QuestionNumber = 0;
            KQ.Value = 0;
            CorrectAnswersStreak = 0;
            CorrectAnswersCount = 0;
            Type = SelectType();

            GoToNextQuestion();
        }

        /// <summary>
        /// Has a side effect: in free-passed mode it clears and saves the profile's pending daily
        /// lesson flag when it returns Standart. An existing ImproveKnowledge type is kept, so such
        /// a lesson never changes type here.
        /// </summary>
        public LessonType SelectType()
        {
            if (Type == LessonType.ImproveKnowledge)
            {
                return LessonType.ImproveKnowledge;
            }

            // This section is only for free version of the game
            if (IsFreeLessonsPassedMode())
            {
                if (LanguageProfile.HasPendingDailyLesson)
                {
                    // Clearing and saving at once means a later call returns Repeated until the
                    // flag is set again.
                    LanguageProfile.HasPendingDailyLesson = false;
                    LanguageProfile.Save();

                    return LessonType.Standart;
                }
                else
                {
                    return LessonType.Repeated;
                }
            }

            return LessonType.Standart;
        }

        /// <summary>
        /// True only in free mode after the profile has finished its free lessons.
        /// </summary>
        public bool IsFreeLessonsPassedMode()
        {
            return GameState.IsFreeMode && LanguageProfile.IsFreeLessonsFinished;
        }

        /// <summary>
        /// The index is checked against the current question, and remainingSeconds only matters for
        /// KQ scoring on a correct Standart answer.
        /// </summary>
        public void TakeQuestionAnswer(int answerIndex, float remainingSeconds, bool isQuickAnswer)
        {
            var answerResult = CurrentQuestion.IsCorrectAnswer(answerIndex) ? AnswerResult.Correct : AnswerResult.Wrong;

            OnQuestionTaken(answerResult, remainingSeconds, isQuickAnswer);
        }

        /// <summary>
        /// A time-out counts as a miss: the streak resets, KQ gains nothing and difficulty is
        /// recalculated as a wrong answer.
        /// </summary>
        public void TakeQuestionTimeOut()
        {
            OnQuestionTaken(AnswerResult.TimeOut, 0, false);
        }

        private void UpdateRank()
        {
            LastQuestionResult.IsNewRank = LanguageProfile.RecalculateRank();
        }

        /// <summary>
        /// Sets the answering flag only for Standart and Repeated lessons. OnQuestionTaken clears
        /// it, and that clear is persisted by the profile save at its end.
        /// </summary>
        public void StartQuestion()
        {
            if (Type == LessonType.Standart || Type == LessonType.Repeated)
            {
                LanguageProfile.IsAnswering = true;
                LanguageProfile.Save();
            }
        }

        /// <summary>
        /// The result is filled from CurrentQuestion before GoToNextQuestion or GoToNextLesson
        /// replaces it. The profile save, the rank update and the navigation rebuild come after the
        /// advance, so they see the new lesson or question.
        /// </summary>
        private void OnQuestionTaken(AnswerResult answerResult, float remainingSeconds, bool isQuickAnswer)
        {
            LastQuestionResult = new QuestionResult();
            LastQuestionResult.AnswerResult = answerResult;
            LastQuestionResult.Category = CurrentQuestion.Question.Category;
            LastQuestionResult.CorrectAnswerIndex = CurrentQuestion.GetCorrectAnswerIndex();
            LastQuestionResult.IsQuickAnswer = isQuickAnswer;
            LastQuestionResult.LessonType = Type;
            LastQuestionResult.Description = CurrentQuestion.Question.AnswerDescription;

            if (Type != LessonType.ImproveKnowledge)
            {
                UpdateCorrectAnswersStreak(LastQuestionResult);
            }

            if (IsKQEnabled())
            {
                UpdateKQ(LastQuestionResult, remainingSeconds);
            }

            if (answerResult == AnswerResult.Correct)
            {
                CorrectAnswersCount++;
            }

            LanguageProfile.IsAnswering = false;

            if (IsDifficultyEnabled())
            {
                // The old level is captured before recalculation so the result can show the
                // change.
                LastQuestionResult.OldDifficultyLevel = LanguageProfile.DifficultyLevel;
                LanguageProfile.RecalculateDifficultyLevel(answerResult == AnswerResult.Correct);
            }

            // The answer state is written onto the question before the progress save, otherwise
            // that state would not be stored.
            CurrentQuestion.AnswerState = answerResult == AnswerResult.Correct ? AnswerState.Correct : AnswerState.Wrong;
            LanguageProfile.SaveQuestionsProgress();

            if (Type == LessonType.ImproveKnowledge)
            {
                LastQuestionResult.IsLessonCompleted = LanguageProfile.GetWrongAnsweredCount(ImproveKnowledgeCategory) == 0;
            }
            else
            {
                // Because QuestionNumber is one-based, with QuestionsInLesson of 10 the answer
                // taken while QuestionNumber is 10 completes the lesson.
                LastQuestionResult.IsLessonCompleted = QuestionNumber == GameConsts.QuestionsInLesson;
            }

            if (LastQuestionResult.IsLessonCompleted)
            {
                // For ImproveKnowledge this returns at once, leaving the finished question current
                // and no new lesson started.
                GoToNextLesson();
            }
            else
            {
                GoToNextQuestion();
            }

            LanguageProfile.Save();

            // RecalculateRank's return value becomes IsNewRank.
            UpdateRank();

            BuildNavigationPath();
        }

        public void BuildNavigationPath()
        {
            NavigationPath = NavigationPathManager.Build(this);
        }

        private void UpdateCorrectAnswersStreak(QuestionResult questionResult)
        {
            if (questionResult.AnswerResult == AnswerResult.Correct)
            {
                CorrectAnswersStreak++;
            }
            else
            {
                CorrectAnswersStreak = 0;
            }

            questionResult.CorrectAnswersStreak = CorrectAnswersStreak;
        }

        /// <summary>
        /// Only correct answers change KQ. For wrong or timed-out answers OldKQ and NewKQ are
        /// equal.
        /// </summary>
        private void UpdateKQ(QuestionResult questionResult, float remainingSeconds)
        {
            questionResult.OldKQ = KQ.Value;

            if (questionResult.AnswerResult == AnswerResult.Correct)
            {
                KQ.UpdateOnCorrectQuestion(remainingSeconds, CurrentQuestion.Question.DifficultyLevel);
            }

            questionResult.NewKQ = KQ.Value;
        }

        private void GoToNextQuestion()
        {
            QuestionNumber++;
            CurrentQuestion = LanguageProfile.GetNextQuestion();
        }

        /// <summary>
        /// The summary is recorded before InitializeNewLesson zeroes the counters and KQ.
        /// </summary>
        private void GoToNextLesson()
        {
            if (Type == LessonType.ImproveKnowledge)
            {
                return;
            }

            LastLessonResult = new LessonResult();
            LastLessonResult.Number = Number;
            LastLessonResult.CorrectAnsweredCount = CorrectAnswersCount;
            LastLessonResult.KQ = KQ.Value;
            // Compared before HighestKQ is raised below. Otherwise the new value could never be
            // strictly greater.
            LastLessonResult.IsNewHighestKQ = KQ.Value > LanguageProfile.HighestKQ;

            MetagameEvents.LessonFinished.Publish(new GameEventArgs<int>(Number));

            // Lesson 20 ends the free lessons. FreeDailyLessonManager reacts to the same number
            // through the LessonFinished event.
            if (Number == 20)
            {
                LanguageProfile.IsFreeLessonsFinished = true;
            }

            // Runs after the free-finished flag may have been set and before SelectType clears a
            // pending daily lesson. So in free mode, finishing lesson 20 with no pending daily
            // lesson leaves Number at 20.
            UpdateLevelNumber();

            LanguageProfile.SumOfLessonsKQ += KQ.Value;
            LanguageProfile.HighestKQ = Mathf.Max(LanguageProfile.HighestKQ, KQ.Value);

            InitializeNewLesson();
        }

        /// <summary>
        /// In free mode Number advances only before the free lessons are finished or while a daily
        /// lesson is pending. Otherwise repeated lessons reuse the number. Paid mode always
        /// advances.
        /// </summary>
        public void UpdateLevelNumber()
        {
            if (GameState.IsFreeMode)
            {
                if (!LanguageProfile.IsFreeLessonsFinished || LanguageProfile.HasPendingDailyLesson)
                {
                    Number++;
                }
                else
                {
                    // daily free lessons - don't destroy lesson number
                }
            }
            else
            {
                Number++;
            }
        }

        public bool IsKQEnabled()
        {
            return Type == LessonType.Standart;
        }

        public bool IsDifficultyEnabled()
        {
            return Type != LessonType.ImproveKnowledge;
        }
    }
}
