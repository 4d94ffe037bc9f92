// Stand-in for the engine's Application, Debug, SystemInfo, QualitySettings, Screen and Input:
// values from this machine, log lines printed to the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    public enum LogType
    {
        Error,
        Log,
        Exception
    }

    public enum SystemLanguage
    {
        English,
        French,
        German,
        Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>
        /// Android unless set inside this assembly, unlike Unity, which reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;

        public static string persistentDataPath { get; internal set; } = Directory.GetCurrentDirectory();

        public static string version
        {
            // Always "1.0", whereas Unity returns the version set in the player settings.
            get { return "1.0"; }
        }

        public static int targetFrameRate { get; set; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only three languages are told apart, and every other culture gives Unknown,
                // where Unity names many more.
                switch (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "de": return SystemLanguage.German;
                    case "fr": return SystemLanguage.French;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL: " + url);
        }

        internal static void RaiseLogMessage(string message, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, LogType.Log);
        }

        public static void LogError(object message)
        {
            Write(message, LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
            Application.RaiseLogMessage(exception.Message, exception.StackTrace, LogType.Exception);
        }

        private static void Write(object message, LogType type)
        {
            var text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Error ? "Error: " + text : text);
            Application.RaiseLogMessage(text, string.Empty, type);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Environment.MachineName; }
        }

        public static string deviceModel
        {
            get { return "Phone (" + Environment.MachineName + ")"; }
        }

        public static string operatingSystem
        {
            get { return Environment.OSVersion.ToString(); }
        }

        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }
    }

    public static class QualitySettings
    {
        private static int _level = 5;

        public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

        public static int GetQualityLevel()
        {
            return _level;
        }

        public static void SetQualityLevel(int index)
        {
            if (index < 0 || index >= names.Length)
            {
                Debug.LogError("Quality level out of range: " + index);
                return;
            }

            _level = index;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // A fixed 1080 by 1920 screen, where Unity reports the real display size.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        /// <summary>
        /// Never set, so it always reads zero, unlike Unity, which follows the pointer.
        /// </summary>
        public static Vector3 mousePosition { get; }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }

        /// <summary>
        /// A key pressed now reads as down during the next frame only.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            KeysDown.Add(key);
        }

        internal static void EndFrame()
        {
            KeysDown.Clear();
        }
    }
}
