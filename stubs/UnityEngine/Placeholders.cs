// Stand-in for the scene files (not Unity's code): when a component is added, its null public
// fields of engine object types get blank placeholders, as the inspector would have filled them:
// a prefab-like inactive object carrying the field's component type, or blank art. Null arrays
// and lists of art get Resources.BlankCount blanks; null arrays of scene objects stay empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        [ThreadStatic] static int depth;

        static bool IsArt(Type t) { return typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject); }

        internal static void Fill(Component c)
        {
            if (depth > 2) return;
            depth++;
            try
            {
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.GetValue(c) != null || f.IsInitOnly) continue;
                    Type t = f.FieldType;
                    if (typeof(Object).IsAssignableFrom(t))
                        f.SetValue(c, Resources.Blank(t, f.Name));
                    else if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
                        f.SetValue(c, Blanks(t.GetElementType(), f.Name, IsArt(t.GetElementType()) ? Resources.BlankCount : 0));
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsArt(t.GetGenericArguments()[0]))
                    {
                        var list = (IList)Activator.CreateInstance(t);
                        foreach (object o in Blanks(t.GetGenericArguments()[0], f.Name, Resources.BlankCount)) list.Add(o);
                        f.SetValue(c, list);
                    }
                }
            }
            finally { depth--; }
        }

        static Array Blanks(Type element, string name, int count)
        {
            Array a = Array.CreateInstance(element, count);
            for (int i = 0; i < count; i++) a.SetValue(Resources.Blank(element, name + "_" + i), i);
            return a;
        }
    }
}
