// Stand-in for the Unity engine (not Unity's code): assets, Resources and PlayerPrefs. A text asset
// is the file under the output's Resources/ folder with that path and any extension; any other
// asset is a blank placeholder named after its path. PlayerPrefs is a key/value file under
// Application.persistentDataPath, written on Save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public enum TextureWrapMode { Repeat, Clamp }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public TextureWrapMode wrapMode { get; set; }

        /// <summary>
        /// Pixels are not stored in this stub; Unity keeps them.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }

        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        // Blank art has one fixed nominal size.
        internal const float BlankSize = 48;

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; } = new Rect(0, 0, BlankSize, BlankSize);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is ignored here, unlike Unity.
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class AudioClip : Object
    {
        // Blank clips last one nominal second.
        public float length { get { return 1; } }
    }

    public sealed class Material : Object { }

    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }

        public override string ToString() { return text; }
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }

        public static void BeginGroup(Rect position) { }

        public static void EndGroup() { }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public static class Resources
    {
        // How many blanks stand for a sprite sheet, and for an inspector array of art.
        internal const int BlankCount = 16;

        internal static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string file = FindFile(path);
            if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            if (type == typeof(TextAsset)) return null;
            // A missing asset gives a blank here, unlike Unity, which gives null.
            return Blank(type, path);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Always gives BlankCount blanks, unlike Unity, which returns only the assets found
            // under the path.
            return Enumerable.Range(0, BlankCount).Select(i => (T)Blank(typeof(T), path + "_" + i)).ToArray();
        }

        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(GameObject)) return GameObject.Asset(name);
            if (typeof(Transform).IsAssignableFrom(type)) return GameObject.Asset(name).transform;
            if (typeof(Component).IsAssignableFrom(type)) return GameObject.Asset(name).AddComponent(type);
            if (type == typeof(Texture2D)) return new Texture2D((int)Sprite.BlankSize, (int)Sprite.BlankSize) { name = name };
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        static string FindFile(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Reset() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : ""; }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }
}
