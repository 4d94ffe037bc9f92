/*
 * Lists ten categories, numbered from Science at 0 up to Miscellaneous at 9.
 */
namespace Assets.Scripts
{
    public enum Category
    {
        Science = 0,
        Geography,
        Music,
        Movies,
        Sports,
        History,
        Politics,
        Literature,
        Technology,
        Miscellaneous
    }
}
