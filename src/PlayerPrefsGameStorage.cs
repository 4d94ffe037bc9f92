/*
 * PlayerPrefs backend for question progress, used when the file write probe fails. All entries for
 * one profile and language are packed into a single string under one key. Saves flush to disk at
 * once, and loads split the string and pass the pieces to the shared parser.
 */
using Assets.Scripts.Managers;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts
{
    public class PlayerPrefsGameStorage : GameStorage
    {
        private readonly string _key;

        public PlayerPrefsGameStorage(string userProfileId, LanguageEnum language)
        {
            // Includes the profile id and language, so each pair keeps separate progress.
            _key = string.Format("Questions-Progress-{0}-{1}", userProfileId, language);
        }

        public override void SaveQuestionsProgress(List<KeyValuePair<int, AnswerState>> questionsProgress)
        {
            var output = new StringBuilder();

            string separator = string.Empty;

            foreach (var questionProgress in questionsProgress)
            {
                // Empty before the first entry and ";" after it. For example, entries (12,2) and
                // (5,1) give "12|2;5|1" with no trailing separator.
                output.Append(separator);

                var questionId = questionProgress.Key;
                var answerState = questionProgress.Value;

                output.Append(questionId + "|" + (int)answerState);

                separator = ";";
            }

            PlayerPrefs.SetString(_key, output.ToString());
            // Flushes now instead of waiting for Unity to write preferences on exit.
            PlayerPrefs.Save();
        }

        public override List<KeyValuePair<int, AnswerState>> LoadQuestionsProgress()
        {
            if (PlayerPrefs.HasKey(_key))
            {
                var questionsProgressString = PlayerPrefs.GetString(_key);
                // RemoveEmptyEntries makes an empty saved string yield no entries, so the parser
                // never sees "" and never fails on int.Parse.
                var questionsProgressStrings = questionsProgressString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                return LoadQuestionsProgressFromStrings(questionsProgressStrings);
            }
            else
            {
                Debug.Log("Load questions progress. Questions progress string doesn't exist. Key: " + _key);
                return new List<KeyValuePair<int, AnswerState>>();
            }
        }

        public override void DeleteQuestionsProgress()
        {
            // No Save call follows, so the removal is flushed only when PlayerPrefs next saves.
            PlayerPrefs.DeleteKey(_key);
        }
    }
}
