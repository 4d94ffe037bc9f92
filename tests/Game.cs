using System;
using System.IO;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Managers;
using Player;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// A new session of the engine stand-in on a data folder of its own.
    /// </summary>
    public static class Game
    {
        public static string NewSession(RuntimePlatform platform = RuntimePlatform.Android)
        {
            var dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            PlayerLoop.Reset(dataPath, platform);
            UnityEngine.Purchasing.UnityPurchasing.ResetForTest();
            return dataPath;
        }

        /// <summary>
        /// Starts the game as the start does, on a new data folder or the given one, and returns
        /// what it prints from then on.
        /// </summary>
        public static StringWriter Start(RuntimePlatform platform = RuntimePlatform.Android, string dataPath = null)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Program.Start(dataPath ?? NewSession(platform), platform);
            return output;
        }

        /// <summary>
        /// The device's locale id as LanguageHelper reads it ("de_DE"); null reads the machine's again.
        /// </summary>
        public static void SetDeviceLocale(string languageId)
        {
            typeof(LanguageHelper).GetField("_languageId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, languageId);
        }

        /// <summary>
        /// Runs the test on a device with that locale id, and reads the machine's again after.
        /// </summary>
        public static void OnDevice(string languageId, Action test)
        {
            SetDeviceLocale(languageId);
            try
            {
                test();
            }
            finally
            {
                SetDeviceLocale(null);
            }
        }

        /// <summary>
        /// Profiles without the scene, on the shipped pools, with "Ann" created and current.
        /// </summary>
        public static UserProfiles CreateProfile(GameState gameState)
        {
            var gameObject = new GameObject("UserProfiles");
            gameObject.SetActive(false);
            var userProfiles = gameObject.AddComponent<UserProfiles>();
            userProfiles.URP = Resources.Load<UserRanksPool>("UserRanksPool");
            userProfiles.GameState = gameState;
            userProfiles.QuestionsPool = Resources.Load<QuestionsPool>("QuestionsPool");
            userProfiles.QuestionsPoolFrench = Resources.Load<QuestionsPool>("QuestionsPoolFrench");
            userProfiles.QuestionsPoolGerman = Resources.Load<QuestionsPool>("QuestionsPoolGerman");
            gameObject.SetActive(true);
            PlayerLoop.Step();
            userProfiles.CreateNew("Ann", UserProfiles.All[0]);
            return userProfiles;
        }

        /// <summary>
        /// Switches on the debug panel, which the scene holds off as a release build does.
        /// </summary>
        public static void ShowDebugPanel()
        {
            Scenes.Get<Assets.Scripts.Test.DebugManager>().transform.parent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Gives the running game these commands, one after the other, as a user would.
        /// </summary>
        public static void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                Commands.Run(command);
            }
        }
    }
}
