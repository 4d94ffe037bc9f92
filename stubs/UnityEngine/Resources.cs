// Stand-in for the engine's assets: Resources.Load from the Resources folder shipped with the game
// (a TextAsset from a text file, a ScriptableObject filled from a JSON file, one instance per
// path), ScriptableObject, JsonUtility over System.Text.Json, and named blank assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        public static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        internal static void Unload()
        {
            Loaded.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            if (!Loaded.TryGetValue(path, out var asset))
            {
                // Unlike Unity, only the last segment of the path is used and only the top
                // Resources folder is searched, so a path naming a subfolder finds a same-named
                // file at the top, or nothing.
                var file = Directory.GetFiles(Folder, Path.GetFileName(path) + ".*")
                    .FirstOrDefault(a => Path.GetFileNameWithoutExtension(a) == Path.GetFileName(path));
                if (file == null)
                {
                    return null;
                }

                var text = File.ReadAllText(file);
                if (typeof(T) == typeof(TextAsset))
                {
                    asset = new TextAsset(text);
                }
                else
                {
                    asset = ScriptableObject.CreateInstance(typeof(T));
                    JsonUtility.FromJsonOverwrite(text, asset);
                }

                asset.name = path;
                Loaded[path] = asset;
            }

            return asset as T;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type);
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        /// <summary>
        /// Public fields present in the JSON replace those of the object; the others stay.
        /// </summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var type = objectToOverwrite.GetType();
            using (var document = JsonDocument.Parse(json))
            {
                foreach (var property in document.RootElement.EnumerateObject())
                {
                    var field = type.GetField(property.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (field != null)
                    {
                        field.SetValue(objectToOverwrite, property.Value.Deserialize(field.FieldType, Options));
                    }
                }
            }
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Texture
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Takes the size from a PNG header; other data leaves the texture as it was.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            // JPG data gives false here and no pixels are ever loaded, while Unity's LoadImage
            // decodes both PNG and JPG into the texture.
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }

            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }
}
