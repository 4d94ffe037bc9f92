/*
 * On startup, sets the crash reporter's user id, caps the frame rate at 45, drops to the named low
 * quality level on devices below a memory threshold, and forwards every Unity log message to the
 * crash log.
 */
using Fabric.Crashlytics;
using UnityEngine;

namespace Assets.Scripts.Views
{
    public class StartupManager : MonoBehaviour
    {
        public string LowQualityName;
        public int MemorySize;

        public void Awake()
        {
            Crashlytics.SetUserIdentifier(SystemInfo.deviceUniqueIdentifier);
            Application.targetFrameRate = 45;
            AutoQualitySettings();

            Application.logMessageReceivedThreaded += OnLogMessageReceivedThreaded;
        }

        /// <summary>
        /// Registered on the threaded log event, so it can run off the main thread. Only the
        /// message text is forwarded, not the stack trace or log type.
        /// </summary>
        private void OnLogMessageReceivedThreaded(string logMessage, string stackTrace, LogType type)
        {
            Crashlytics.Log(logMessage);
        }

        private void AutoQualitySettings()
        {
            // systemMemorySize is in megabytes, so with MemorySize 2048 a 1536 MB device gets
            // LowQualityName.
            var systemMemorySize = SystemInfo.systemMemorySize;
            var processorCount = SystemInfo.processorCount;
            Debug.Log("AutoQualitySettings. MemorySize: " + systemMemorySize + ", processorCount: " + processorCount);
            if (systemMemorySize < MemorySize)
            {
                Debug.Log("Set quality level: " + LowQualityName);
                SetQualityLevel(LowQualityName);
            }
        }

        public static void SetQualityLevel(string qualitySettingsName)
        {
            // Quality levels are looked up by name, so the name must match an entry in the
            // project's quality settings.
            var index = System.Array.IndexOf(QualitySettings.names, qualitySettingsName);
            QualitySettings.SetQualityLevel(index);
        }

        public static string GetQualityLevel()
        {
            return QualitySettings.names[QualitySettings.GetQualityLevel()];
        }
    }
}
