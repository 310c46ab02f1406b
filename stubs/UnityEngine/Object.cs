// Stand-in for the Unity engine (not Unity's code): Object, the base of every engine object, with
// Unity's "destroyed compares equal to null" rule, Destroy at frame end, DontDestroyOnLoad and
// Instantiate (a deep copy of an object with its children and components).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public override string ToString() { return name; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : ReferenceEquals(this, null) && other == null; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity keeps only root objects and warns for others; this stub marks the root of
            // whatever object it is given.
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static Object Instantiate(Object original) { return Clone(original); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Clone(original);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy)
                    found.AddRange(go.components.OfType<T>());
            return found.ToArray();
        }

        static Object Clone(Object original)
        {
            if (original is GameObject go) return CloneTree(go, null, new Dictionary<object, object>());
            if (original is Component c)
            {
                var map = new Dictionary<object, object>();
                CloneTree(c.gameObject, null, map);
                return (Object)map[c];
            }
            // Only the name is copied here, while Unity also copies an asset's serialized fields
            // and appends "(Clone)" to the name.
            var blank = (Object)Activator.CreateInstance(original.GetType(), true);
            blank.name = original.name;
            return blank;
        }

        // Copies the object and its children first, then the components' fields, so references
        // inside the copied tree point at the copies.
        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject root = CopyObjects(source, parent, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            root.transform.parent = null;
            Engine.Register(root);
            root.WakeUp();
            return root;
        }

        static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            // A copy of a copy gets no second "(Clone)", unlike Unity, which gives names such as
            // "Name(Clone)(Clone)".
            var copy = new GameObject(source.name.EndsWith("(Clone)") || parent != null ? source.name : source.name + "(Clone)", true);
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyFrom(source.transform);
            if (parent != null) copy.transform.SetParentRaw(parent);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.name = copy.name;
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children.ToArray())
                CopyObjects(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Copies every instance field, unserialized ones included, and shares lists
                    // and arrays with the original; Unity copies only serialized fields, into new
                    // arrays and lists.
                    if (f.Name == "gameObjectRef" || f.Name == "started" || f.Name == "awoken" || f.Name == "coroutines" || f.Name == "invocations") continue;
                    object v = f.GetValue(from);
                    if (v != null && map.TryGetValue(v, out object mapped)) v = mapped;
                    f.SetValue(to, v);
                }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

}
