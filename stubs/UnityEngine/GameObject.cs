// Stand-in for the Unity engine (not Unity's code): GameObject, with its components, active flag and
// messages. GameObject.Find stands in for the scene files: a name in the scenes' style (a lower-case
// prefix and an underscore, as cvs_Main or go_level) that nobody made yet gives a new, empty,
// active object; other names (the ad library's own objects, which it makes itself when none is
// found) give null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroy;
        internal bool isAsset;
        // Made by GameObject.Find at the root: a later Transform.Find of that name takes it as its child.
        internal bool looseSceneObject;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false)
        {
            Engine.Register(this);
        }

        internal GameObject(string name, bool unregistered)
        {
            this.name = name;
            var t = new RectTransform();
            t.name = name;
            Attach(t);
        }

        // A prefab-like object: outside every scene, so it is never active in the hierarchy and its
        // scripts do not run; its copies are active.
        internal static GameObject Asset(string name)
        {
            var go = new GameObject(name, true);
            go.isAsset = true;
            return go;
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return !destroyed && !isAsset;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            if (!value) Engine.StartBeforeHiding(this);
            activeSelfValue = value;
            if (value) WakeUp();
            else
                // As in Unity, deactivating an object stops its scripts' coroutines.
                foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true)) mb.StopAllCoroutines();
        }

        internal void Attach(Component c)
        {
            c.gameObjectRef = this;
            components.Add(c);
        }

        // Awake for every component of this object and its children that is now active.
        internal void WakeUp()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.DoAwake();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelfValue) child.gameObject.WakeUp();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.name = name;
            Attach(c);
            Placeholders.Fill(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.DoAwake();
            return c;
        }

        // Stands in for the scene: a component the scripts expect on an object is added on first look-up.
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            return AddComponent(type);
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var list = new List<T>();
            Collect(transform, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list, bool includeInactive) where T : Component
        {
            if (!includeInactive && !t.gameObject.activeSelfValue) return;
            list.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children) Collect(child, list, includeInactive);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            GameObject found = path.Length == 1
                ? Engine.FindActive(name)
                : Engine.Roots().FirstOrDefault(go => go.name == path[0] && go.activeSelf);
            if (found == null)
            {
                if (!System.Text.RegularExpressions.Regex.IsMatch(path[0], "^[a-z]+_")) return null;
                found = new GameObject(path[0]);
                found.looseSceneObject = true;
            }
            return path.Length == 1 ? found : found.transform.Find(string.Join("/", path.Skip(1))).gameObject;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        internal void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = Messages.Find(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                object result = Messages.Invoke(c, m, value);
                if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
        }
    }

    // Finds the method a message names: the overload that fits the argument, converting text
    // (as a host's message is) to the parameter's type.
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<(Type, string), MethodInfo> plain = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, object value)
        {
            if (value != null) return Search(type, name, value);
            if (!plain.TryGetValue((type, name), out MethodInfo m)) plain[(type, name)] = m = Search(type, name, null);
            return m;
        }

        static MethodInfo Search(Type type, string name, object value)
        {
            MethodInfo best = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length > 1) continue;
                    if (ps.Length == 0) { best = best ?? m; continue; }
                    if (value != null && ps[0].ParameterType.IsInstanceOfType(value)) return m;
                    if (Convertible(value, ps[0].ParameterType)) best = m;
                }
            return best;
        }

        static bool Convertible(object value, Type type)
        {
            if (value == null) return !type.IsValueType;
            if (!(value is string s)) return type.IsValueType && value.GetType().IsPrimitive && (type.IsPrimitive || type.IsEnum);
            if (type.IsEnum) return int.TryParse(s, out _) || Enum.IsDefined(type, s);
            if (type == typeof(int)) return int.TryParse(s, out _);
            if (type == typeof(float)) return float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _);
            if (type == typeof(bool)) return bool.TryParse(s, out _);
            return false;
        }

        internal static object Invoke(object target, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type type = ps[0].ParameterType;
                object arg = value;
                if (value is string s && type != typeof(string) && type != typeof(object))
                {
                    if (type.IsEnum) arg = Enum.Parse(type, s);
                    else arg = Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (value != null && type.IsEnum && !(value is Enum)) arg = Enum.ToObject(type, value);
                else if (value != null && type.IsPrimitive && value.GetType() != type) arg = Convert.ChangeType(value, type);
                args = new[] { arg };
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }
}
