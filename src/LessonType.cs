/*
 * Lists three lesson types; Standart comes first, so it is the default value.
 */
namespace Assets.Scripts
{
    public enum LessonType
    {
        Standart,
        Repeated,
        ImproveKnowledge
    }
}
