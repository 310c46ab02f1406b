// Stand-in for the Unity engine (not Unity's code): coroutines and what they wait on. A coroutine
// runs to its first yield when started, then on later frames: null waits a frame, WaitForSeconds
// waits in scaled time, a WWW waits until done, a nested IEnumerator or Coroutine runs to its end.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        float waitUntil;
        object waitFor;
        int lastFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Waiting()
        {
            if (done || lastFrame == Time.frameCount) return true;
            if (Time.time < waitUntil) return true;
            if (waitFor is WWW www)
            {
                www.Await();
                if (!www.isDone) return true;
            }
            if (waitFor is Coroutine co && !co.done) return true;
            if (waitFor is AsyncOperation op && !op.isDone) return true;
            return false;
        }

        internal void Step()
        {
            lastFrame = Time.frameCount;
            waitFor = null;
            while (!done)
            {
                if (stack.Count == 0) { Stop(); return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.LogException(e); Stop(); return; }
                if (!more) { stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { stack.Push(nested); continue; }
                if (current is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                else waitFor = current;
                return;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool isDone { get; set; }
    }
}
