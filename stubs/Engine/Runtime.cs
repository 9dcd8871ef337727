// The engine stand-in's core: the live objects, the MonoBehaviour life cycle, destroys, scenes and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StubEngine
{
    internal static class Runtime
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<(string name, bool additive, AsyncOperation op)> pendingLoads = new List<(string, bool, AsyncOperation)>();
        internal static string activeScene;
        // While a scene builder runs, Awake/OnEnable wait until it returns.
        internal static int deferring;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // The life-cycle message of that name declared on the component's class or a base (private ones too).
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            var args = name == "OnApplicationPause" ? new[] { typeof(bool) } : Type.EmptyTypes;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
            return methods[(type, name)] = m;
        }

        internal static object Send(MonoBehaviour b, string name, params object[] args)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(b, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        internal static void LogException(Exception e) => Host.Log("[error] " + e);

        // Brings a component's life cycle in line with its GameObject's activity and its enabled flag.
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour b) || b.destroyed || deferring > 0) return;
            bool active = b.gameObject.activeInHierarchy;
            if (!active) foreach (var r in b.routines.ToArray()) r.Stop();
            if (active && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.destroyed) return;
                active = b.gameObject.activeInHierarchy;
            }
            bool want = active && b.awoken && b.enabled;
            if (want == b.isOn) return;
            b.isOn = want;
            Send(b, want ? "OnEnable" : "OnDisable");
        }

        internal static void ActivationChanged(GameObject go)
        {
            foreach (var g in go.Subtree())
                foreach (var c in g.components.ToArray()) Refresh(c);
        }

        internal static IEnumerable<GameObject> All()
        {
            foreach (var r in roots.ToArray())
                foreach (var g in r.Subtree()) yield return g;
        }

        internal static IEnumerable<Component> Components(bool activeOnly)
        {
            foreach (var g in All())
                if (!g.destroyed && (!activeOnly || g.activeInHierarchy))
                    foreach (var c in g.components.ToArray())
                        if (!c.destroyed) yield return c;
        }

        internal static List<T> Collect<T>(GameObject from, bool includeInactive)
        {
            var list = new List<T>();
            foreach (var g in from.Subtree())
                if (includeInactive || g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        static readonly HashSet<Object> dying = new HashSet<Object>();

        // OnDisable, then OnDestroy (for those that woke), then the objects go null.
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || !dying.Add(obj)) return;
            try
            {
                var comps = new List<Component>();
                if (obj is GameObject go)
                    foreach (var g in go.Subtree()) comps.AddRange(g.components);
                else if (obj is Component one) comps.Add(one);
                foreach (var c in comps)
                    if (c is MonoBehaviour b && b.isOn) { b.isOn = false; Send(b, "OnDisable"); }
                foreach (var c in comps)
                    if (c is MonoBehaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
                if (obj is GameObject root)
                {
                    var t = root.transform;
                    if (t.parent != null) t.parent.children.Remove(t); else roots.Remove(root);
                    foreach (var g in root.Subtree()) g.destroyed = true;
                }
                else if (obj is Component c0) c0.gameObject.components.Remove(c0);
                foreach (var c in comps)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour b) b.StopAllCoroutines();
                }
                obj.destroyed = true;
            }
            finally { dying.Remove(obj); }
        }

        internal static void LoadScene(string name, bool additive, AsyncOperation op)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            pendingLoads.Add((name, additive, op));
        }

        static void ApplyLoads()
        {
            // A load asked for while these run waits for the next frame.
            var loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (var (name, additive, op) in loads)
            {
                if (!additive)
                {
                    foreach (var r in roots.ToArray())
                        if (!r.dontDestroy) DestroyNow(r);
                    activeScene = name;
                }
                deferring++;
                try { scenes[name](); }
                finally { deferring--; }
                foreach (var c in Components(false)) Refresh(c);
                if (op != null) op.done = true;
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in Components(true))
                if (c is MonoBehaviour b && b.isOn) list.Add(b);
            return list;
        }

        /// <summary>
        /// A frame here sends Start, Update and LateUpdate but never FixedUpdate, unlike Unity.
        /// Queued input is also delivered before any Start or Update, whereas in Unity the
        /// EventSystem processes input during its own Update alongside other behaviours.
        /// </summary>
        internal static void Frame()
        {
            ApplyLoads();
            Pointer.Deliver();
            foreach (var b in Behaviours())
                if (!b.started && b.isOn)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
            foreach (var b in Behaviours())
                if (b.started && b.isOn) Send(b, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.Stop();
                else if (c.Ready) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var c in Components(true))
                if (!(c is Behaviour be) || be.enabled) c.Tick(Time.deltaTime);
            foreach (var b in Behaviours())
                if (b.started && b.isOn) Send(b, "LateUpdate");
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            Input.keysDown.Clear();
            Time.Advance();
        }

        internal static void Reset()
        {
            foreach (var g in All())
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            roots.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            activeScene = null;
            deferring = 0;
        }
    }
}
