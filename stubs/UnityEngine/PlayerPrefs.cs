// Stand-in for the engine's PlayerPrefs: string keys kept in one file in the data folder; Save
// writes it, and so does quitting.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, string> _values = new Dictionary<string, string>();

        private static string FilePath
        {
            // The file lies in persistentDataPath here; Unity keeps PlayerPrefs elsewhere, such as
            // the registry on Windows.
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        internal static void Reload()
        {
            _values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
        }

        public static bool HasKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            _values.Remove(key);
        }

        public static void SetString(string key, string value)
        {
            _values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return _values.TryGetValue(key, out var value) ? value : defaultValue;
        }
    }
}
