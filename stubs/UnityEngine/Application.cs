// Stand-in for the Unity engine (not Unity's code): Application, Time, Input, Screen, Debug,
// SystemInfo and the enums the game reads. The platform is Android; the language follows the
// current culture; the screen is 480x800.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android, MetroPlayerX86, MetroPlayerX64, MetroPlayerARM, WP8Player }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum KeyCode { None, Escape }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown, Hindi
    }

    public static class Application
    {
        internal static string loadedLevelNameValue = "";
        internal static bool quitRequested;
        static string dataPath;

        public static int targetFrameRate { get; set; }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static SystemLanguage systemLanguage
        {
            // Chinese comes as simplified or traditional, as current devices report it.
            get
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "zh": return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "hi": return SystemLanguage.Hindi;
                    // Every other language gives English here, unlike Unity, which reports the
                    // device language.
                    default: return SystemLanguage.English;
                }
            }
        }

        // The folder the host sets; by default one beside the program.
        public static string persistentDataPath
        {
            get
            {
                string path = dataPath ?? Path.Combine(AppContext.BaseDirectory, "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
            internal set { dataPath = value; }
        }

        public static string loadedLevelName { get { return loadedLevelNameValue; } }

        public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }

        public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name, true); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            // Loads at once and returns a finished operation, unlike Unity, which loads over later
            // frames.
            Engine.LoadLevel(name, false);
            return new AsyncOperation { isDone = true };
        }

        /// <summary>
        /// Only logs here; Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit() { Engine.Quit(); }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1;

        public static float time { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        internal static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    // The host holds the mouse (a touch) down at a point, releases it for a frame, or presses a
    // key for a frame.
    public static class Input
    {
        internal static bool held, released, pressed;
        internal static KeyCode key;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }

        public static bool GetKeyDown(KeyCode k) { return key == k && k != KeyCode.None; }

        /// <summary>
        /// True in the same frame as GetKeyDown, unlike Unity, which reports the release in a later
        /// frame.
        /// </summary>
        public static bool GetKeyUp(KeyCode k) { return key == k && k != KeyCode.None; }

        internal static void EndFrame()
        {
            released = pressed = false;
            key = KeyCode.None;
        }
    }

    public static class Screen
    {
        public static int width { get { return 480; } }

        public static int height { get { return 800; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            PlayerHost.Log.Add(Convert.ToString(message));
            Console.WriteLine(message);
        }

        public static void LogError(object message) { Log("ERROR: " + message); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = Environment.MachineName + "/" + Environment.UserName;
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string deviceModel { get { return "Stand-in Device"; } }

        public static int systemMemorySize { get { return 2048; } }
    }
}
