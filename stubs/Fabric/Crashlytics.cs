// Stand-in for the Crashlytics crash log: it prints the user id and keeps the log lines, as a crash
// reporter does until it sends them, in crashlytics.log in the data folder.
using System;
using System.IO;
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void SetUserIdentifier(string identifier)
        {
            Console.WriteLine("Crashlytics: user " + identifier);
        }

        public static void Log(string message)
        {
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "crashlytics.log"), message + Environment.NewLine);
        }
    }
}
