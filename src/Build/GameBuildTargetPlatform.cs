/*
 * Lists the two build target platforms, Android and iOS.
 */
namespace Assets.Scripts.Build
{
    public enum GameBuildTargetPlatform
    {
        Android,
        iOS
    }
}
