/*
 * Defines the storage contract for question progress and chooses its backend. The choice depends
 * on whether a file can be written to the persistent data path. If the write works, progress goes
 * to files; if it throws, progress goes to PlayerPrefs. Both backends encode each entry as
 * "id|state" and share one parser that turns those strings back into pairs.
 */
using Assets.Scripts.Managers;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Scripts
{
    public abstract class GameStorage
    {
        /// <summary>
        /// Null until the first probe. After that it caches the result for every later call in the
        /// process.
        /// </summary>
        private static bool? _isUseAndroidSdCard;

        public static GameStorage Get(string userProfileId, LanguageEnum language)
        {
            // A failed write probe sends storage to PlayerPrefs, which avoids the file system.
            if (IsUseAndroidSdCard())
            {
                return new PlayerPrefsGameStorage(userProfileId, language);
            }
            else
            {
                return new FilesGameStorage(userProfileId, language);
            }
        }

        public static bool IsUseAndroidSdCard()
        {
            if (!_isUseAndroidSdCard.HasValue)
            {
                try
                {
                    // Set to false before the write, so an exception switches it to true and a
                    // success leaves it false. Either way the probe runs only once.
                    _isUseAndroidSdCard = false;
                    var path = Application.persistentDataPath + "/ping.txt";
                    File.WriteAllText(path, "Ping. Check write access");
                }
                catch(Exception)
                {
                    Debug.Log("Game was moved to android sd card.");
                    _isUseAndroidSdCard = true;
                }
            }

            return _isUseAndroidSdCard.Value;
        }

        public abstract void SaveQuestionsProgress(List<KeyValuePair<int, AnswerState>> questionsProgress);

        public abstract List<KeyValuePair<int, AnswerState>> LoadQuestionsProgress();

        public abstract void DeleteQuestionsProgress();   

        /// <summary>
        /// Each entry is "id|state", both integers, for example "12|2" giving question 12 with
        /// AnswerState 2. A malformed entry makes int.Parse or the index throw, so the whole load
        /// fails rather than skipping the entry.
        /// </summary>
        protected List<KeyValuePair<int, AnswerState>> LoadQuestionsProgressFromStrings(string[] questionsProgressStrings)
        {
            var questionsProgress = new List<KeyValuePair<int, AnswerState>>();

            foreach (var questionProgressString in questionsProgressStrings)
            {
                var questionProgressParts = questionProgressString.Split('|');
                var questionId = int.Parse(questionProgressParts[0]);
                
                // Any parts after the second are ignored. The cast to AnswerState accepts any
                // integer, even one with no named member.
                questionsProgress.Add(new KeyValuePair<int, AnswerState>(questionId, (AnswerState)int.Parse(questionProgressParts[1])));
            }
            
            Debug.Log("Load questions progress. Done. Answered questions: " + questionsProgress.Count);

            return questionsProgress;
        }
    }
}
