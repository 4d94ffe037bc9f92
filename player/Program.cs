// The start: registers the two scenes, loads scene 0 and runs the player loop, reading one
// command a line from standard input (see Commands).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var dataPath = "data";
            var platform = RuntimePlatform.Android;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                {
                    dataPath = args[i + 1];
                }
                else if (args[i] == "--platform" && args[i + 1] == "iOS")
                {
                    platform = RuntimePlatform.IPhonePlayer;
                }
            }

            Start(Path.GetFullPath(dataPath), platform);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line.Trim());
                    if (!Commands.Run(line))
                    {
                        return;
                    }
                }
            }

            PlayerLoop.Quit();
        }

        /// <summary>
        /// Starts the game on that data folder and lets the splash screens pass.
        /// </summary>
        public static void Start(string dataPath, RuntimePlatform platform)
        {
            Directory.CreateDirectory(dataPath);
            PlayerLoop.Reset(dataPath, platform);
            Scenes.Register();
            SceneManager.LoadSceneAsync(0);
            PlayerLoop.Run(3);
        }
    }
}
