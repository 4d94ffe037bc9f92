/*
 * Lists the three outcomes of an answer: correct, wrong or timed out.
 */
namespace Assets.Scripts
{
    public enum AnswerResult
    {
        Correct, 
        Wrong,
        TimeOut,
    }
}
