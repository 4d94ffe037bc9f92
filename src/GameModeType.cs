/*
 * Lists two game modes; Default comes first, so it is the default value.
 */
namespace Assets.Scripts
{
    public enum GameModeType
    {
        Default,
        AnswerInfo
    }
}
