/*
 * Lists answer states; None comes first, so it is the default value.
 */
namespace Assets.Scripts
{
    public enum AnswerState
    {
        None,
        Correct,
        Wrong
    }
}
