using Assets.Scripts.Managers;

namespace Assets.Scripts
{
    public class GameMode
    {
        public static GameModeType Current
        {
            get { return GetMode(); }
        }

        /// <summary>
        /// French and German use the nine-second mode; every other language uses sixty seconds.
        /// Requires a current user profile.
        /// </summary>
        private static GameModeType GetMode()
        {
            return UserProfiles.Current.Language == LanguageEnum.French || UserProfiles.Current.Language == LanguageEnum.German
                ? GameModeType.NineSeconds
                : GameModeType.SixtySeconds;
        }
    }
}
