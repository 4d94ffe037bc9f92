/*
 * Wraps a Question with this player's answer state and a shuffled copy of its four answers.
 * ShaffleAnswers must build that copy before GetAnswers, IsCorrectAnswer or GetCorrectAnswerIndex
 * are used.
 */
using Assets.Scripts.Utils;

namespace Assets.Scripts
{
    public class UserQuestion
    {
        private string[] _answers;
        
        public UserQuestion(Question question)
        {
            Question = question;
        }

        public Question Question { get; private set; }
        public AnswerState AnswerState { get; set; }
        
        public string Text
        {
            get { return Question.Text; }
        }
        
        public Category Category
        {
            get { return Question.Category; }
        }

        public int DifficultyLevel
        {
            get { return Question.DifficultyLevel; }
        }

        public void ShaffleAnswers()
        {
            _answers = new[]
            {
                Question.CorrectAnswer,
                Question.Answer2,
                Question.Answer3,
                Question.Answer4
            };
            
            GameRandom.ShuffleArray(_answers);
        }
        
        public string[] GetAnswers()
        {
            // Returns the internal array itself, so any change a caller makes also changes what
            // IsCorrectAnswer checks.
            return _answers;
        }

        public bool IsCorrectAnswer(int answerIndex)
        {
            // Compares text, so any answer whose string equals the correct one counts as correct.
            return _answers[answerIndex] == Question.CorrectAnswer;
        }

        public int GetCorrectAnswerIndex()
        {
            return System.Array.IndexOf(_answers, Question.CorrectAnswer);
        }
    }
}
