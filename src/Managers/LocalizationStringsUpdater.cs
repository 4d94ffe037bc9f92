/*
 * Turns semicolon-separated text into I2's CSV import format and replaces the "Default" category
 * of the I2Languages resource with it. ReadNextPart reads one field, FetchLines groups every five
 * fields into a record, and GetCSV keeps the key and the English, German and French columns.
 * GetCSV also drops blank and "//" keys, then swaps the first remaining row for I2's header.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Managers
{
    public class LocalizationStringsUpdater
    {
        public static void UpdateStrings(string text)
        {
            var csv = GetCSV(text);

            LanguageSource targetSource = Resources.Load<LanguageSource>("I2Languages");
            targetSource.ImportCSVCustom("Default", csv, eSpreadsheetUpdateMode.Replace);
            Debug.Log("Final terms count: " + targetSource.GetTermsList().Count);
        }

        private static List<string[]> GetCSV(string text)
        {
            var csv = new List<string[]>();

            foreach (var line in FetchLines(text))
            {
                // Field 0 is the term key, and fields 1 to 3 are the en, de and fr texts.
                var key = line[0];

                // This filter runs before the header row is removed, so the header row must have a
                // non-empty key that does not start with "//". Otherwise the first real term is
                // dropped instead.
                if (string.IsNullOrEmpty(key) || key.StartsWith("//"))
                {
                    continue;
                }

                var en = line[1];
                var de = line[2];
                var fr = line[3];
                // Type and Description are left empty. The fifth field of the record is read but
                // never used.
                csv.Add(new [] { key, string.Empty, string.Empty, en, de, fr }); 
            }

            // Remove header row.
            csv.RemoveAt(0);

            // Insert custom header row in I2 import format, containing columns: 1) Keys, 2) Type, 3) Description, 4..N) Languages.
            csv.Insert(0, new[] { "Keys", "Type", "Description", "en", "de", "fr" });
            return csv;
        }

        /// <summary>
        /// Fields are counted, not lines. Each record takes the next five fields, whether each ends
        /// in ';' or in a newline, so every line must hold exactly five fields. Because of the
        /// do-while, empty text still yields one record of five empty strings.
        /// </summary>
        private static IEnumerable<List<string>> FetchLines(string text)
        {
            var index = 0;
            do
            {
                var line = new List<string>();
                line.Add(ReadNextPart(text, ref index));
                line.Add(ReadNextPart(text, ref index));
                line.Add(ReadNextPart(text, ref index));
                line.Add(ReadNextPart(text, ref index));
                line.Add(ReadNextPart(text, ref index));
                yield return line;
            }
            while (index < text.Length);
        }

        /// <summary>
        /// Double quotes toggle quoted mode and are not copied. Inside quotes, ';' and '\n' are
        /// kept as text; outside quotes, either one ends the field and is consumed. For example,
        /// the input "a;b";c gives a;b and then c.
        /// </summary>
        private static string ReadNextPart(string text, ref int index)
        {
            var result = string.Empty;
            var insideString = false;
            while (index < text.Length)
            {
                if (text[index] == '\"')
                {
                    insideString = !insideString;
                    index++;
                }
                else if ((text[index] == ';') ||
                    (text[index] == '\n'))
                {
                    if (insideString)
                    {
                        result += text[index];
                        index++;
                    }
                    else
                    {
                        index++;
                        break;
                    }
                }
                else
                {
                    result += text[index];
                    index++;
                }
            }
            return result;
        }
    }
}
