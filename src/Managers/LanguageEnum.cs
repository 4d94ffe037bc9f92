/*
 * Lists three languages; English comes first, so it is the default value.
 */
namespace Assets.Scripts.Managers
{
    public enum LanguageEnum
    {
        English,
        German,
        French
    }
}
