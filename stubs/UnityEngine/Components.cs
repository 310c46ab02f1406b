// Stand-in for the Unity engine (not Unity's code): Animator (keeps its parameters; no clips, so
// no animation events fire by themselves), AudioSource (keeps clip, loop and whether it plays),
// ParticleSystem, Renderer, HingeJoint, and Collider2D with the 2D trigger rule: every active
// object whose scripts have OnTriggerEnter2D is a trigger, and when two such rectangles start to
// overlap each gets OnTriggerEnter2D with the other's Collider2D.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;

        public float normalizedTime { get { return 1; } }

        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetTrigger(string name) { parameters[name] = true; }

        public void ResetTrigger(string name) { parameters[name] = false; }

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public void SetInteger(string name, int value) { parameters[name] = value; }

        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

        // The last trigger set stands for the state the controller went to.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            string last = parameters.LastOrDefault(p => p.Value is bool b && b).Key;
            return new AnimatorStateInfo { state = last };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Pause() { isPlaying = false; }

        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + (clip != null ? clip.name : "")); }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; }
    }

    public class HingeJoint : Component
    {
        public Vector3 anchor { get; set; }
    }

    public class Collider2D : Behaviour { }

    internal static class Physics2D
    {
        static readonly HashSet<(Transform, Transform)> touching = new HashSet<(Transform, Transform)>();

        internal static void Reset() { touching.Clear(); }

        static bool IsTrigger(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is MonoBehaviour mb && mb.enabled && Messages.Find(c.GetType(), "OnTriggerEnter2D", null) != null)
                    return true;
            return false;
        }

        static Rect Bounds(Transform t)
        {
            Vector3 p = t.position;
            Vector2 size = t is RectTransform r ? r.sizeDelta : Vector2.zero;
            Vector3 scale = t.localScale;
            float w = Mathf.Abs(size.x * scale.x), h = Mathf.Abs(size.y * scale.y);
            Vector2 pivot = t is RectTransform rt ? rt.pivot : new Vector2(0.5f, 0.5f);
            return new Rect(p.x - w * pivot.x, p.y - h * pivot.y, w, h);
        }

        internal static void Step()
        {
            List<Transform> triggers = Engine.AllObjects().Where(go => go.activeInHierarchy && IsTrigger(go)).Select(go => go.transform).ToList();
            var now = new HashSet<(Transform, Transform)>();
            for (int i = 0; i < triggers.Count; i++)
                for (int j = i + 1; j < triggers.Count; j++)
                {
                    if (!Bounds(triggers[i]).Overlaps(Bounds(triggers[j]))) continue;
                    var pair = (triggers[i], triggers[j]);
                    now.Add(pair);
                    if (touching.Contains(pair)) continue;
                    Enter(triggers[i], triggers[j]);
                    Enter(triggers[j], triggers[i]);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Enter(Transform t, Transform other)
        {
            Collider2D collider = other.gameObject.GetComponent<Collider2D>();
            foreach (Component c in t.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Call(mb, "OnTriggerEnter2D", collider);
        }
    }
}
