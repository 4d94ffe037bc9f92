/*
 * Saves and loads one profile's per-question answer states in a plain text file under the
 * persistent data path. GameStorage.Get picks this backend when its write probe succeeds. Saving
 * rewrites the whole file, and loading passes each line to the shared parser in GameStorage.
 */
using Assets.Scripts.Managers;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Stores progress as one "id|state" line per answered question in a text file named after
    /// the profile id and language.
    /// </summary>
    public class FilesGameStorage : GameStorage
    {
        private readonly string _questionsProgressPath;

        public FilesGameStorage(string userProfileId, LanguageEnum language)
        {
            // The file name is the profile id and the language's enum name joined by a hyphen, so
            // each profile and language pair gets its own file.
            _questionsProgressPath = string.Format("{0}/{1}-{2}.txt", Application.persistentDataPath, userProfileId, language);
        }

        public override void SaveQuestionsProgress(List<KeyValuePair<int, AnswerState>> questionsProgress)
        {
            var output = new StringBuilder();

            foreach (var questionProgress in questionsProgress)
            {
                var questionId = questionProgress.Key;
                var answerState = questionProgress.Value;

                // ReadAllLines splits this output back into one element per entry, and the
                // trailing newline adds no empty final line.
                output.AppendLine(questionId + "|" + (int)answerState);
            }

            // Overwrites any earlier file. An empty list writes an empty file, which loads back as
            // zero entries.
            File.WriteAllText(_questionsProgressPath, output.ToString());
        }

        public override List<KeyValuePair<int, AnswerState>> LoadQuestionsProgress()
        {
            // A missing file means nothing has been saved yet, so an empty list is returned
            // instead of throwing.
            if (File.Exists(_questionsProgressPath))
            {
                var questionsProgressStrings = File.ReadAllLines(_questionsProgressPath);
                return LoadQuestionsProgressFromStrings(questionsProgressStrings);
            }
            else
            {
                Debug.Log("Load questions progress. Questions progress file doesn't exist. path: " + _questionsProgressPath);
                return new List<KeyValuePair<int, AnswerState>>();
            }
        }

        public override void DeleteQuestionsProgress()
        {
            // File.Delete does nothing when the file is already absent.
            File.Delete(_questionsProgressPath);
        }
    }
}
