using System;
using System.IO;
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
            return dataPath;
        }
    }
}
