// Stands in for UnityEngine.MonoBehaviour and its coroutines: Coroutine, WaitForSeconds, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using StubEngine;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Life-cycle state: Awake has run, Start has run, OnEnable was the last of OnEnable/OnDisable.
        [NonSerialized] internal bool awoken, started, isOn;
        [NonSerialized] internal List<Coroutine> routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine gives null here; Unity throws a NullReferenceException.
            if (routine == null) return null;
            if (!go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            routines.Add(c);
            Runtime.coroutines.Add(c);
            c.Step();
            return c;
        }

        internal void StopAllCoroutines()
        {
            foreach (var c in routines.ToArray()) c.Stop();
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int resumeFrame;
        float resumeTime;
        Func<bool> waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.routines.Remove(this);
        }

        internal bool Ready => Time.frameCount >= resumeFrame && Time.time >= resumeTime && (waitFor == null || waitFor());

        // Runs the routine up to its next wait.
        internal void Step()
        {
            waitFor = null;
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Runtime.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                resumeFrame = Time.frameCount + 1;
                resumeTime = 0;
                switch (top.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: resumeTime = Time.time + w.seconds; return;
                    case Coroutine c: waitFor = () => c.done; resumeFrame = 0; return;
                    case AsyncOperation op: waitFor = () => op.isDone; resumeFrame = 0; return;
                    // Any other yielded value resumes next frame; in Unity, WaitForEndOfFrame
                    // resumes at the end of the same frame and WaitForFixedUpdate after the next
                    // physics step.
                    default: return;
                }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        internal bool done;
        internal AsyncOperation() { }
        public bool isDone => IsDone();
        // A subclass may work out its state another way (a web request, say).
        internal virtual bool IsDone() => done;
    }
}
