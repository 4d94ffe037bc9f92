/*
 * Holds one user's progress in one language and persists its tagged properties through
 * PlayerPrefsMapper under the key "userId-language". The constructor loads the stored values, then
 * either starts lesson 1 or rebuilds the saved lesson from the flat fields, then computes the
 * rank. Save flattens the lesson back into those fields. An ImproveKnowledge lesson temporarily
 * replaces the standard lesson, which stays cached so that Save and SwitchToStandartLesson keep
 * using it. Per-question progress is delegated to UserQuestionsPool.
 */
using Assets.Scripts.Managers;
using Assets.Scripts.Utils.PlayerPrefs;
using System;
using UnityEngine;

namespace Assets.Scripts
{
    public class LanguageProfile
    {
        /// <summary>
        /// The standard lesson cached while an ImproveKnowledge lesson is active; it is null until
        /// SwitchToImproveKnowledgeLesson runs.
        /// </summary>
        private Lesson _storedLesson;

        public LanguageProfile(UserProfile userProfile, LanguageEnum language, UserQuestionsPool userQuestionsPool)
        {
            UserProfile = userProfile;
            Language = language;
            UserQuestionsPool = userQuestionsPool;
            // Set before Load so that a stored difficulty level overrides this minimum.
            DifficultyLevel = GameConsts.MinDifficultyLevel;

            PlayerPrefsMapper.Load(this);
            InitializeLesson();
            RecalculateRank();

            // LessonNumber still 0 after Load means nothing was stored; saving now writes lesson
            // 1, so the next load takes the restore branch in InitializeLesson.
            if (LessonNumber == 0)
            {
                Save();
            }
        }

        public UserProfile UserProfile { get; private set; }

        public LanguageEnum Language { get; private set; }

        [PlayerPrefsEntityId]
        public string Id
        {
            // The enum name becomes part of the key, e.g. a profile id "42" with French gives
            // "42-French".
            get { return UserProfile.Id + "-" + Language; }
        }

        [PlayerPrefsField] public int DifficultyLevel { get; set; }

        [PlayerPrefsField] public float SumOfLessonsKQ { get; set; }
        [PlayerPrefsField] public float HighestKQ { get; set; }

        [PlayerPrefsField] public DateTime LastFreeLessonDate { get; set; }
        [PlayerPrefsField] public bool HasPendingDailyLesson { get; set; }

        public Lesson Lesson { get; set; }
        [PlayerPrefsField] public int LessonNumber { get; set; }
        [PlayerPrefsField] public string LessonTypeString { get; set; }
        [PlayerPrefsField] public string LessonCategories { get; set; }
        [PlayerPrefsField] public float LessonKQ { get; set; }
        [PlayerPrefsField] public int LessonQuestionNumber { get; set; }
        [PlayerPrefsField] public int QuestionId { get; set; }
        [PlayerPrefsField] public int CorrectAnswersStreak { get; set; }
        [PlayerPrefsField] public int LessonCorrectAnswers { get; set; }
        [PlayerPrefsField] public bool IsAnswering { get; set; }
        [PlayerPrefsField] public bool IsFreeLessonsFinished { get; set; }

        public UserRank Rank { get; set; }
        public UserQuestionsPool UserQuestionsPool { get; private set; }

        private void InitializeLesson()
        {
            if (LessonNumber == 0)
            {
                Lesson = new Lesson(1, LessonType.Standart, this);
                Lesson.InitializeNewLesson();
            }
            else
            {
                // Rebuilds the lesson from the fields that Save wrote; the current question is
                // looked up again in the pool by its stored id.
                Lesson = new Lesson(LessonNumber, ParseLessonType(LessonTypeString), this);
                Lesson.Categories = CategoryUtils.ToCategories(LessonCategories);
                Lesson.QuestionNumber = LessonQuestionNumber;
                Lesson.KQ.Value = LessonKQ;
                Lesson.CurrentQuestion = UserQuestionsPool.GetQuestion(QuestionId);
                Lesson.CorrectAnswersStreak = CorrectAnswersStreak;
                Lesson.CorrectAnswersCount = LessonCorrectAnswers;
            }
        }

        public void Save()
        {
            // While an ImproveKnowledge lesson is active, the cached standard lesson is saved
            // instead, so the side lesson's progress is never persisted.
            Lesson lessonToSave = Lesson.Type == LessonType.ImproveKnowledge ? _storedLesson : Lesson;
            
            LessonNumber = lessonToSave.Number;
            LessonTypeString = lessonToSave.Type.ToString();
            LessonCategories = CategoryUtils.ToString(lessonToSave.Categories);
            LessonQuestionNumber = lessonToSave.QuestionNumber;
            LessonKQ = lessonToSave.KQ.Value;
            // The lesson being saved must have a CurrentQuestion; if it is null, this line throws
            // a NullReferenceException.
            QuestionId = lessonToSave.CurrentQuestion.Question.Id;
            CorrectAnswersStreak = lessonToSave.CorrectAnswersStreak;
            LessonCorrectAnswers = lessonToSave.CorrectAnswersCount;
            PlayerPrefsMapper.Save(this);
        }

        public void Delete()
        {
            // Question progress is cleared first, then this profile's own stored fields are
            // removed.
            UserQuestionsPool.DeleteProgress();
            PlayerPrefsMapper.Delete(this);
        }

        #region Converters

        private LessonType ParseLessonType(string lessonType)
        {
            // A null or empty string gives Standart; an unrecognised name makes Enum.Parse throw.
            return string.IsNullOrEmpty(lessonType) ? LessonType.Standart : (LessonType)Enum.Parse(typeof(LessonType), lessonType);
        }

        #endregion

        public bool RecalculateRank()
        {
            int correctlyAnsweredCount = UserQuestionsPool.GetCorrectlyAnsweredCount();
            int availableQuestionsCount = UserQuestionsPool.GetAvailableQuestions().Count;
            UserRank newRank = UserProfiles.UserRanksPool.GetRank(correctlyAnsweredCount, availableQuestionsCount);
            // The rank only rises: a lower or equal new rank is ignored. The method returns true
            // only when Rank was replaced, including the first time, when Rank is null.
            if (Rank == null || UserProfiles.UserRanksPool.IsGreater(newRank, Rank))
            {
                Rank = newRank;
                return true;
            }
            return false;
        }

        public void RecalculateDifficultyLevel(bool isAnswerCorrect)
        {
            int change = isAnswerCorrect ? +1 : -1;
            // Example: at the maximum level a correct answer leaves it at the maximum; at the
            // minimum a wrong answer leaves it at the minimum.
            DifficultyLevel = Mathf.Clamp(DifficultyLevel + change, GameConsts.MinDifficultyLevel, GameConsts.MaxDifficultyLevel);
            Debug.Log("Difficulty level recalculated: " + DifficultyLevel);
        }

        public float GetAverageKQ()
        {
            // Only lessons before the current one are counted, so lesson 1 returns 0 instead of
            // dividing by zero; on lesson 4 with a sum of 150 the result is 150 / 3 = 50.
            if (Lesson.Number == 1)
            {
                return 0f;
            }
            return SumOfLessonsKQ / (Lesson.Number - 1);
        }

        public int GetCategoryResult(Category category)
        {
            return UserQuestionsPool.GetCategoryResult(category);
        }

        public UserQuestion GetNextQuestion()
        {
            // QuestionNumber is 1-based, so question 3 takes Categories[2]; an ImproveKnowledge
            // lesson uses its single fixed category for every question.
            Category category = Lesson.Type == LessonType.ImproveKnowledge
                ? Lesson.ImproveKnowledgeCategory
                : Lesson.Categories[Lesson.QuestionNumber - 1];
            return UserQuestionsPool.GetNextQuestion(Lesson.Type, category, DifficultyLevel);
        }

        public void SaveQuestionsProgress()
        {
            UserQuestionsPool.SaveQuestionsProgress();
        }

        public int GetWrongAnsweredCount(Category category)
        {
            return UserQuestionsPool.GetWrongAnsweredCount(category);
        }

        public void SwitchToImproveKnowledgeLesson(Category category)
        {
            // The cached lesson is what Save writes and what SwitchToStandartLesson restores.
            _storedLesson = Lesson; //cache standart lesson
            
            Lesson = new Lesson(1, LessonType.ImproveKnowledge, this);
            Lesson.ImproveKnowledgeCategory = category;
            Lesson.InitializeNewLesson();
        }

        public void SwitchToStandartLesson()
        {
            // Any progress made in the ImproveKnowledge lesson is dropped here.
            Lesson = _storedLesson; //restore cached lesson
        }
    }
}
