// Stand-in for the Unity engine (not Unity's code): Component, Behaviour, MonoBehaviour (lifecycle,
// coroutines, Invoke), Transform and RectTransform. A Transform.Find path that nothing made yet
// gives a new, empty, active child: the stand-in for the scene files. An object that
// GameObject.Find made at the root is taken as that child when it is later looked up by path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }

        public Transform transform { get { return gameObjectRef.transform; } }

        public T GetComponent<T>() where T : Component { return gameObjectRef.GetComponent<T>(); }

        public void SendMessage(string methodName) { gameObjectRef.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { gameObjectRef.SendMessage(methodName, value); }

        // Unity's legacy shortcuts.
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Invocation> invocations = new List<Engine.Invocation>();

        internal void DoAwake()
        {
            if (awoken) return;
            awoken = true;
            Engine.Track(this);
            Engine.Call(this, "Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        internal void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray()) co.Stop();
        }

        public void Invoke(string methodName, float time) { invocations.Add(new Engine.Invocation(methodName, time, -1)); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { invocations.Add(new Engine.Invocation(methodName, time, repeatRate)); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentRef;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value); }
        }

        public Transform root { get { Transform t = this; while (t.parentRef != null) t = t.parentRef; return t; } }

        // World position: the local positions summed up the parents.
        public Vector3 position
        {
            get { return parentRef == null ? localPosition : parentRef.position + localPosition; }
            set { localPosition = parentRef == null ? value : value - parentRef.position; }
        }

        public Quaternion rotation
        {
            get { return parentRef == null ? localRotation : Quaternion.Euler(parentRef.rotation.eulerAngles + localRotation.eulerAngles); }
            set { localRotation = parentRef == null ? value : Quaternion.Euler(value.eulerAngles - parentRef.rotation.eulerAngles); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 right { get { float a = rotation.eulerAngles.z * Mathf.Deg2Rad; return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0); } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasRoot = parentRef == null;
            SetParentRaw(p);
            if (worldPositionStays) position = world;
            if (p == null && !wasRoot) Engine.Register(gameObject);
            if (p != null && wasRoot) Engine.Unregister(gameObject);
            gameObject.WakeUp();
        }

        internal void SetParentRaw(Transform p)
        {
            if (parentRef != null) parentRef.children.Remove(this);
            parentRef = p;
            if (p != null) p.children.Add(this);
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                GameObject loose = next == null && !t.gameObject.isAsset ? Engine.Roots().FirstOrDefault(g => g.looseSceneObject && g.name == part) : null;
                if (loose != null)
                {
                    loose.looseSceneObject = false;
                    Engine.Unregister(loose);
                    loose.transform.SetParentRaw(t);
                    next = loose.transform;
                }
                if (next == null)
                {
                    next = new GameObject(part, true).transform;
                    next.gameObject.isAsset = t.gameObject.isAsset;
                    next.SetParentRaw(t);
                    next.gameObject.WakeUp();
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }

        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

        public Vector2 offsetMin { get; set; }

        public Vector2 offsetMax { get; set; }

        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r) { sizeDelta = r.sizeDelta; pivot = r.pivot; offsetMin = r.offsetMin; offsetMax = r.offsetMax; }
        }
    }
}
