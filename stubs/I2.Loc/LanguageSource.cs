// Stand-in for the I2 Localization plug-in: the language source asset ("I2Languages") holding the
// languages and, for every term, one translation per language, filled by a CSV import.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode
    {
        Replace
    }

    public class LanguageData
    {
        public string Name;
        public string Code;
    }

    public class LanguageSource : ScriptableObject
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();

        // Term key -> translations, indexed like mLanguages; kept in import order.
        private readonly Dictionary<string, string[]> _terms = new Dictionary<string, string[]>();

        /// <summary>
        /// The first row is the header: "Keys", "Type", "Description", then one column per language
        /// given by code or name. The other rows are key, type, description and translations. The
        /// terms are replaced; the shown texts are refreshed after. Returns an empty string, or the
        /// error (columns of languages the source lacks are skipped).
        /// </summary>
        public string ImportCSVCustom(string Category, List<string[]> CSV, eSpreadsheetUpdateMode UpdateMode)
        {
            if (CSV == null || CSV.Count == 0 || CSV[0].Length < 3)
            {
                return "The CSV has no header row with Keys, Type and Description.";
            }

            var header = CSV[0];
            var columns = header.Select((a, i) => i < 3 ? -1 : mLanguages.IndexOf(FindLanguage(a))).ToArray();
            _terms.Clear();

            foreach (var row in CSV.Skip(1).Where(a => a != null && a.Length > 0 && !string.IsNullOrEmpty(a[0])))
            {
                if (!_terms.TryGetValue(row[0], out var translations))
                {
                    translations = Enumerable.Repeat(string.Empty, mLanguages.Count).ToArray();
                    _terms.Add(row[0], translations);
                }

                for (var i = 3; i < header.Length; i++)
                {
                    if (columns[i] >= 0)
                    {
                        translations[columns[i]] = i < row.Length && row[i] != null ? row[i] : string.Empty;
                    }
                }
            }

            LocalizationManager.RaiseTermsImported();
            var unknown = header.Skip(3).Where(a => FindLanguage(a) == null).ToList();
            return unknown.Count == 0 ? string.Empty : "Languages not in the source: " + string.Join(", ", unknown);
        }

        public List<string> GetTermsList()
        {
            return _terms.Keys.ToList();
        }

        /// <summary>
        /// A language by name or by code, ignoring case; null when the source lacks it.
        /// </summary>
        internal LanguageData FindLanguage(string language)
        {
            return mLanguages.FirstOrDefault(a =>
                string.Equals(a.Name, language, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(a.Code, language, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Null for an unknown term; an empty string for a term without that language's translation.
        /// </summary>
        internal string GetTranslation(string term, string language)
        {
            if (term == null || !_terms.TryGetValue(term, out var translations))
            {
                return null;
            }

            var index = mLanguages.IndexOf(FindLanguage(language));
            return index >= 0 && index < translations.Length ? translations[index] : string.Empty;
        }
    }
}
