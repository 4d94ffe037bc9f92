/*
 * Names the two build configurations: development and production.
 */
namespace Assets.Scripts.Build
{
    public enum BuildMode
    {
        Development,
        Production
    }
}
