/*
 * Reads the device locale id once from I2's PreciseLocale and keeps it in a static cache. It maps
 * that id to one of the supported languages and to a region, and can switch I2's current language.
 * Locale ids that are not listed fall back to English and Region.Default.
 */
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    public class LanguageHelper
    {
        /// <summary>
        /// Null until LanguageId is first read; after that it holds the cached id for the rest of
        /// the process.
        /// </summary>
        private static string _languageId;

        public static string LanguageId
        {
            get
            {
                if (_languageId == null)
                {
                    _languageId = PreciseLocale.GetLanguageID();
                    // Reading LanguageId again here does not recurse, because the cache was filled
                    // on the line above.
                    Debug.Log("Device language Id: " + LanguageId);
                }

                return _languageId;
            }
        }

        /// <summary>
        /// Gets one of supported languages based on device language.
        /// </summary>
        public static LanguageEnum GetDeviceLanguage()
        {
            // Matching is on the exact string, so "fr_CA" falls through to English. "de_DE",
            // "de_CH" and "de_AT" all give German.
            if (LanguageId == "fr_FR")
            {
                return LanguageEnum.French;
            }

            if (LanguageId == "de_DE" ||
                LanguageId == "de_CH" ||
                LanguageId == "de_AT")
            {
                return LanguageEnum.German;
            }

            return LanguageEnum.English;
        }

        public static Region GetRegion()
        {
            // Only these six exact locale ids have a region; for example "en_CA" or "fr_FR" gives
            // Region.Default.
            if (LanguageId == "en_GB")
            {
                return Region.UnitedKingdom;
            }

            if (LanguageId == "en_AU")
            {
                return Region.Australia;
            }

            if (LanguageId == "en_US")
            {
                return Region.UnitedStates;
            }

            if (LanguageId == "de_DE")
            {
                return Region.Germany;
            }

            if (LanguageId == "de_CH")
            {
                return Region.Switzerland;
            }

            if (LanguageId == "de_AT")
            {
                return Region.Austria;
            }

            return Region.Default;
        }

        /// <summary>
        /// The enum name is used verbatim as the I2 language name, so LanguageEnum.German sets
        /// "German". The names must match the languages defined in the I2 source.
        /// </summary>
        private static string GetStringNameInLocalization(LanguageEnum language)
        {
            return language.ToString();
        }

        public static void ChangeLocalization(LanguageEnum language)
        {
            LocalizationManager.CurrentLanguage = GetStringNameInLocalization(language);
        }
    }
}
