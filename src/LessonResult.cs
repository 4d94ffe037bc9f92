/*
 * Holds the summary of one finished lesson, filled by Lesson just before it resets its counters.
 */
namespace Assets.Scripts
{
    public class LessonResult
    {
        public int Number { get; set; }

        public int CorrectAnsweredCount { get; set; }

        public float KQ { get; set; }

        public bool IsNewHighestKQ { get; set; }

        public LessonResult()
        {
        }
    }
}
