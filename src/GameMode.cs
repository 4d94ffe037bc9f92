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
        /// French and German show the answer info; every other language uses the default mode.
        /// Requires a current user profile.
        /// </summary>
        private static GameModeType GetMode()
        {
            return UserProfiles.Current.Language == LanguageEnum.French || UserProfiles.Current.Language == LanguageEnum.German
                ? GameModeType.AnswerInfo
                : GameModeType.Default;
        }
    }
}
