// Stand-in for the Unity player (not Unity's code): the host API that the example and the tests
// drive. Start runs the game's [RuntimeInitializeOnLoadMethod] methods and loads SplashScene, as a
// fresh process would; then frames are run, the mouse held or released, keys pressed, messages
// sent and buttons clicked, and Show prints what is on the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class PlayerHost
    {
        public const float FrameTime = 1f / 30;

        // The game's scripts are built as one assembly, as Unity's are Assembly-CSharp.
        const string GameAssembly = "Game";

        static Dictionary<FieldInfo, object> initialStatics;

        // Every line logged since Start, and how many exceptions the scripts threw.
        public static List<string> Log { get; } = new List<string>();

        public static int Errors { get { return Engine.ErrorCount; } }

        public static bool QuitRequested { get { return Application.quitRequested; } }

        // A seed other than 0 makes UnityEngine.Random repeat its numbers from start to start.
        public static void Start(string persistentDataPath = null, int seed = 0)
        {
            Random.Seed(seed != 0 ? seed : Environment.TickCount);
            Assembly game = Assembly.Load(GameAssembly);
            ResetStatics(game);
            Engine.Reset();
            Time.Reset();
            Input.EndFrame();
            Input.held = false;
            Physics2D.Reset();
            PlayerPrefs.Reset();
            Social.Scores.Clear();
            Log.Clear();
            Application.quitRequested = false;
            Application.loadedLevelNameValue = "";
            Application.persistentDataPath = persistentDataPath;
            foreach (Type type in game.GetTypes())
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null)
                    {
                        m.Invoke(null, null);
                        Debug.Log(string.Format("{0}.{1} started: {2}", type.Name, m.Name, string.Join(", ", Engine.Roots().Select(r => r.name))));
                    }
            Engine.CreateScene("SplashScene", false);
            Frames(1);
        }

        // A fresh start is a fresh process: the game's static fields go back to their first values.
        static void ResetStatics(Assembly game)
        {
            IEnumerable<FieldInfo> fields = game.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
            if (initialStatics == null)
            {
                initialStatics = new Dictionary<FieldInfo, object>();
                foreach (FieldInfo f in fields)
                {
                    RuntimeHelpers.RunClassConstructor(f.DeclaringType.TypeHandle);
                    initialStatics[f] = f.GetValue(null);
                }
            }
            foreach (var pair in initialStatics) pair.Key.SetValue(null, pair.Value);
        }

        public static void Frames(int count, float frameTime = FrameTime)
        {
            for (int i = 0; i < count && !Application.quitRequested; i++) Engine.Frame(frameTime);
        }

        public static void Wait(float seconds) { Frames((int)Math.Round(seconds / FrameTime)); }

        // Holds the mouse (a touch) down at a point in design coordinates.
        public static void Mouse(float x, float y)
        {
            if (!Input.held) Input.pressed = true;
            Input.held = true;
            Input.mousePosition = new Vector3(x, y, 0);
        }

        // Lets the mouse go for the next frame.
        public static void Release()
        {
            Input.held = false;
            Input.released = true;
            Frames(1);
        }

        public static void Key(KeyCode key)
        {
            Input.key = key;
            Frames(1);
        }

        // The first active object of that name, at any depth; unlike GameObject.Find, it makes none.
        public static GameObject Find(string name) { return Engine.FindActive(name); }

        public static bool Send(string name, string method, object arg = null)
        {
            GameObject go = Find(name);
            if (go == null) return false;
            try { go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver); }
            catch (Exception e) { Engine.LogException(e); }
            return true;
        }

        // Presses the Button on that object: runs the onClick listeners the code added.
        public static bool Click(string name)
        {
            GameObject go = Find(name);
            if (go == null) return false;
            Button button = go.GetComponent<Button>();
            // A button that is not interactable ignores the press, as in Unity.
            try { if (button.interactable) button.onClick.Invoke(); }
            catch (Exception e) { Engine.LogException(e); }
            return true;
        }

        public static void Quit() { Application.Quit(); }

        // The active objects under that name (or all), one a line, with what the player sees of them:
        // text, sprite, Animator parameters, audio, and where the object sits in its parent.
        public static string Show(string name = null)
        {
            var text = new StringBuilder();
            IEnumerable<GameObject> tops = name == null ? Engine.Roots().Where(r => r.activeSelf) : new[] { Find(name) }.Where(g => g != null);
            foreach (GameObject go in tops) Describe(go.transform, 0, text);
            return text.ToString();
        }

        static void Describe(Transform t, int depth, StringBuilder text)
        {
            GameObject go = t.gameObject;
            text.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.components)
            {
                if (c is Text label) text.Append(" text=\"").Append(label.text).Append('"');
                else if (c is Image image && image.sprite != null) text.Append(" sprite=").Append(image.sprite.name);
                else if (c is Animator am && am.parameters.Count > 0)
                    text.Append(" animator[").Append(string.Join(",", am.parameters.Select(p => p.Key + "=" + p.Value))).Append(']');
                else if (c is AudioSource audio && audio.clip != null)
                    text.Append(" audio=").Append(audio.clip.name).Append(audio.isPlaying ? " (playing)" : " (paused)");
            }
            if (t.localPosition != Vector3.zero) text.AppendFormat(" at ({0:0}, {1:0})", t.localPosition.x, t.localPosition.y);
            text.AppendLine();
            foreach (Transform child in t.children)
                if (child.gameObject.activeSelf) Describe(child, depth + 1, text);
        }
    }
}
