/*
 * Serializable set of build values: URLs for the version, region-links and localization files,
 * plus separate iOS and Android application ids.
 */
namespace Assets.Scripts.Build
{
    [System.Serializable]
    public class BuildSettings
    {
        public string VersionFileUrl;
        public string RegionLinksUrl;
        public string LocalizationFileUrl;
        public string TapdaqIOSApplicationId;
        public string TapdaqAndroidApplicationId;
    }
}
