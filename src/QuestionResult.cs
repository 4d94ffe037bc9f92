/*
 * Plain data holder for the outcome of one answered question. It has settable properties only and
 * no logic: KQ before and after, category, index of the correct answer, difficulty, streak, lesson
 * and rank flags, quick-answer flag, lesson type and the question's description.
 */
namespace Assets.Scripts
{
    public class QuestionResult
    {
        public QuestionResult()
        {
        }

        public AnswerResult AnswerResult { get; set; }

        public float OldKQ { get; set; }

        public float NewKQ { get; set; }

        public Category Category { get; set; }

        public int CorrectAnswerIndex { get; set; }

        public int OldDifficultyLevel { get; set; }

        public int CorrectAnswersStreak { get; set; }

        public bool IsLessonCompleted { get; set; }

        public bool IsNewRank { get; set; }

        public bool IsQuickAnswer { get; set; }

        public LessonType LessonType { get; set; }

        /// <summary>
        /// Gets or sets answer description text from question.
        /// </summary>
        public string Description { get; set; }
    }
}
