using System;
using System.IO;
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
