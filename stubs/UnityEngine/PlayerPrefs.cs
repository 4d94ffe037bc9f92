// Stand-in for the engine's PlayerPrefs: string, int and float keys kept in one file in the data
// folder; Save writes it, and so does quitting.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        // Each value is kept with its type: "s", "i" or "f".
        private static Dictionary<string, string[]> _values = new Dictionary<string, string[]>();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        internal static void Reload()
        {
            _values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string[]>();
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
            _values[key] = new[] { "s", value };
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s") ?? defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _values[key] = new[] { "i", value.ToString(CultureInfo.InvariantCulture) };
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var value = Get(key, "i");
            return value != null ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            _values[key] = new[] { "f", value.ToString("R", CultureInfo.InvariantCulture) };
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            var value = Get(key, "f");
            return value != null ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        private static string Get(string key, string type)
        {
            return _values.TryGetValue(key, out var value) && value[0] == type ? value[1] : null;
        }
    }
}
