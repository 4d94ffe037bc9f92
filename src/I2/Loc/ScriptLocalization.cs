/*
 * Static shortcuts for fetching a term's translation; the shorter overloads fill in false and 0
 * for the right-to-left arguments and forward to LocalizationManager.GetTermTranslation.
 */
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return Get(Term, false, 0);
        }
        public static string Get(string Term, bool FixForRTL)
        {
            return Get(Term, FixForRTL, 0);
        }

        public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL)
        {
            return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL);
        }
    }
}
