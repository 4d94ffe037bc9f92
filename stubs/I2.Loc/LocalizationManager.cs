// Stand-in for the I2 Localization plug-in: the manager giving the current language, the
// translations of the "I2Languages" source and the event raised when the shown texts must change.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        private static string _currentLanguage;

        public static event OnLocalizeCallback OnLocalizeEvent;

        /// <summary>
        /// New terms were imported: the Localize components show them (the language is the same).
        /// </summary>
        internal static event OnLocalizeCallback TermsImported;

        // Without the resource there are no languages and no terms.
        private static readonly LanguageSource NoSource = new LanguageSource();

        private static LanguageSource Source
        {
            get { return Resources.Load<LanguageSource>("I2Languages") ?? NoSource; }
        }

        /// <summary>
        /// A language name such as "English", the first language of the source until set. Setting a
        /// language the source has (by name or code, a region may be dropped) refreshes the shown
        /// texts; another language is logged and ignored.
        /// </summary>
        public static string CurrentLanguage
        {
            get { return _currentLanguage ?? GetAllLanguages().FirstOrDefault(); }
            set
            {
                var language = FindLanguage(value, true);
                if (language == null)
                {
                    Debug.Log("LocalizationManager. Unknown language: " + value);
                    return;
                }

                _currentLanguage = language.Name;
                LocalizeAll();
            }
        }

        public static string GetTermTranslation(string Term)
        {
            return GetTermTranslation(Term, false, 0);
        }

        /// <summary>
        /// The translation in the current language; null for an unknown term. The game's languages
        /// are all left-to-right, so the RTL arguments change nothing.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL, int maxLineLengthForRTL)
        {
            return Source.GetTranslation(Term, CurrentLanguage);
        }

        public static List<string> GetTermsList()
        {
            return Source.GetTermsList();
        }

        public static List<string> GetAllLanguages()
        {
            return Source.mLanguages.Select(a => a.Name).ToList();
        }

        /// <summary>
        /// By name or code; with AllowDiscartingRegion "English (Canada)" or "en-US" also match
        /// English. The source is loaded on first use, so Initialize changes nothing.
        /// </summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion, bool Initialize)
        {
            return FindLanguage(Language, AllowDiscartingRegion) != null;
        }

        internal static void Reset()
        {
            _currentLanguage = null;
            OnLocalizeEvent = null;
            TermsImported = null;
        }

        internal static void RaiseTermsImported()
        {
            TermsImported?.Invoke();
        }

        internal static void LocalizeAll()
        {
            OnLocalizeEvent?.Invoke();
        }

        private static LanguageData FindLanguage(string language, bool allowDiscardingRegion)
        {
            if (string.IsNullOrEmpty(language))
            {
                return null;
            }

            var found = Source.FindLanguage(language);
            var regionStart = language.IndexOfAny(new[] { '(', '-', '_', '[' });
            if (found == null && allowDiscardingRegion && regionStart > 0)
            {
                found = Source.FindLanguage(language.Substring(0, regionStart).Trim());
            }

            return found;
        }
    }
}
