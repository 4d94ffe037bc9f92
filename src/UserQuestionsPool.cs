/*
 * Keeps one UserQuestion per question id for a single profile and language. It reads stored
 * progress when constructed and writes progress back through GameStorage when asked.
 * GetNextQuestion narrows the questions by lesson type, category, difficulty and answer state, and
 * for standard lessons also by free mode and region, then shuffles the chosen question's answers.
 * The count and result methods read the whole map regardless of mode or region. After
 * DeleteProgress the map is null, so the object must not be used again.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Managers;
using Assets.Scripts.Utils;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Answer state of one player for every question of one language, stored through GameStorage.
    /// </summary>
    public class UserQuestionsPool
    {
        private readonly string _userProfileId;
        private readonly LanguageEnum _language;

        public UserQuestionsPool(string userProfileId, LanguageEnum language, QuestionsPool questionsPool)
        {
            _userProfileId = userProfileId;
            _language = language;

            // Questions must be filled before loading, because loaded progress only updates ids
            // already present.
            Initialize(questionsPool);
            
            LoadQestionsProgress();
        }

        public Dictionary<int, UserQuestion> Questions { get; private set; }

        private void Initialize(QuestionsPool questionsPool)
        {
            // Dictionary.Add throws if the question pool holds two questions with the same id.
            Questions = new Dictionary<int, UserQuestion>();
            
            foreach (var question in questionsPool.Questions)
            {
                Questions.Add(question.Id, new UserQuestion(question));
            }
        }
        
        /// <summary>
        /// Hands GameStorage one (id, state) pair per answered question. Unanswered questions are
        /// left out, so they load back as None. The stored progress is overwritten each time.
        /// </summary>
        public void SaveQuestionsProgress()
        {
            var questionsProgress = new List<KeyValuePair<int, AnswerState>>();
            
            foreach (var question in Questions.Values)
            {
                if (question.AnswerState != AnswerState.None)
                {
                    questionsProgress.Add(new KeyValuePair<int, AnswerState>(question.Question.Id, question.AnswerState));
                }
            }
            
            GameStorage.Get(_userProfileId, _language).SaveQuestionsProgress(questionsProgress);
        }

        /// <summary>
        /// Ids missing from the pool are skipped. A malformed stored entry throws in GameStorage.
        /// </summary>
        private void LoadQestionsProgress()
        {
            foreach (var questionProgress in GameStorage.Get(_userProfileId, _language).LoadQuestionsProgress())
            {
                if (Questions.ContainsKey(questionProgress.Key))
                {
                    Questions[questionProgress.Key].AnswerState = questionProgress.Value;
                }
            }
        }
        
        public void DeleteProgress()
        {
            GameStorage.Get(_userProfileId, _language).DeleteQuestionsProgress();
            
            // From here on Questions is null, so every later method that reads it throws.
            Questions = null;
        }

        public UserQuestion GetNextQuestion(LessonType lessonType, Category category, int difficultyLevel)
        {
            UserQuestion userQuestion;
            
            // Standart picks unanswered questions first, Repeated picks previously answered ones,
            // and any other type picks only wrong ones. Whichever question is chosen gets a fresh
            // answer order.
            if (lessonType == LessonType.Standart)
            {
                userQuestion = GetStandartQuestion(category, difficultyLevel);
            }
            else if (lessonType == LessonType.Repeated)
            {
                userQuestion = GetRepeatedQuestion(category, difficultyLevel);
            }
            else
            {
                userQuestion = GetWrongAnsweredQuestion(category);  
            }

            userQuestion.ShaffleAnswers();
            
            return userQuestion;
        }

        private UserQuestion GetStandartQuestion(Category category, int difficultyLevel)
        {
            // Free mode first narrows the pool to free-version questions. Both paths then keep
            // only default-region and locale-region questions.
            var availableQuestions = GameState.IsFreeMode ? GetAvailableQuestionsForFreeMode() : GetAvailableQuestions();
            var categoryQuestions = availableQuestions.Where(a => a.Question.Category == category && 
                                                         a.Question.DifficultyLevel == difficultyLevel 
                                                         && a.AnswerState == AnswerState.None)
                                          .ToList();
            // The fallback order is unanswered, then wrong, then any. For example, with five
            // matching questions of which three are Correct and two are Wrong, the first filter is
            // empty and the pick is one of the two Wrong ones.
            if (!categoryQuestions.Any())
            {
                Debug.Log("All questions were answered. Repeat wrong questions.");
                categoryQuestions = availableQuestions.Where(a => a.Question.Category == category && 
                                                     a.Question.DifficultyLevel == difficultyLevel &&
                                                     a.AnswerState == AnswerState.Wrong)
                    .ToList();
            }

            // Reached only when every matching question is Correct, so correctly answered
            // questions are asked again.
            if (!categoryQuestions.Any())
            {
                Debug.Log("All questions were answered correctly. Repeat all questions.");
                categoryQuestions = availableQuestions.Where(a => a.Question.Category == category && 
                                 a.Question.DifficultyLevel == difficultyLevel).ToList();
            }

            return GameRandom.NextItem(categoryQuestions);
        }

        private List<UserQuestion> GetAvailableQuestionsForFreeMode()
        {
            var availableQuestionsForFreeMode = Questions.Values.Where(a => a.Question.IsForFreeVersion).ToList();

            return GetAvailableQuestions(availableQuestionsForFreeMode);
        }
        
        public List<UserQuestion> GetAvailableQuestions()
        {
            return GetAvailableQuestions(Questions.Values.ToList());
        }
        
        private List<UserQuestion> GetAvailableQuestions(List<UserQuestion> modeQuestions)
        {
            // Default-region questions are always included. Locale-region questions are appended
            // only for a non-default locale, so a default locale gets just the first list.
            var availableQuestions = modeQuestions.Where(a => a.Question.Region == Region.Default).ToList();

            var localeRegion = LanguageHelper.GetRegion();
            
            if (localeRegion != Region.Default)
            {
                var localeQuestions = modeQuestions.Where(a => a.Question.Region == localeRegion).ToList();
                availableQuestions.AddRange(localeQuestions);
            }

            return availableQuestions;
        }

        private UserQuestion GetRepeatedQuestion(Category category, int difficultyLevel)
        {
            Debug.Log("Getting repeated question.");
            
            // Takes both Correct and Wrong questions from the whole pool, ignoring free mode and
            // region.
            var questions = Questions.Values.Where(a => a.Question.Category == category && 
                                                        a.Question.DifficultyLevel == difficultyLevel &&
                                                        a.AnswerState != AnswerState.None).ToList();
            if (questions.Any())
            {
                return GameRandom.NextItem(questions); 
            }
            else
            {
                // No question here has been answered yet, so a standard pick is made instead.
                return GetStandartQuestion(category, difficultyLevel);
            }
        }

        private UserQuestion GetWrongAnsweredQuestion(Category category)
        {
            // Filters only by category and Wrong state; difficulty, free mode and region are not
            // applied.
            var questions = Questions.Values.Where(a => a.Question.Category == category && 
                                                        a.AnswerState == AnswerState.Wrong);
            
            return GameRandom.NextItem(questions.ToList());
        }
        
        public UserQuestion GetQuestion(int id)
        {
            // The indexer throws KeyNotFoundException for an unknown id, and each call reshuffles
            // the answers.
            var question = Questions[id];
            question.ShaffleAnswers();
            
            return question;
        }

        public int GetWrongAnsweredCount(Category category)
        {
            return Questions.Values.Count(a => a.Question.Category == category && a.AnswerState == AnswerState.Wrong);
        }

        public int GetCorrectlyAnsweredCount()
        {
            return Questions.Values.Count(a => a.AnswerState == AnswerState.Correct);
        }
        
        public int GetCategoryResult(Category category)
        {
            var wrongAnswered = Questions.Values.Count(a => a.Question.Category == category && a.AnswerState == AnswerState.Wrong);
            var correctAnswered = Questions.Values.Count(a => a.Question.Category == category && a.AnswerState == AnswerState.Correct);
            var totalAnswered = wrongAnswered + correctAnswered;
            
            // Integer division truncates, so two correct and one wrong give 200 / 3 = 66. With
            // nothing answered in the category the result is 0, which avoids a division by zero.
            return totalAnswered != 0 ? correctAnswered * 100 / totalAnswered : 0;
        } 
    }
}
