// Stands in for UnityEngine.Object: names, Unity's null semantics, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using StubEngine;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        internal string m_Name = "";

        public string name
        {
            get => this is Component c ? c.gameObject.m_Name : m_Name;
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        /// <summary>
        /// Hashes by reference here; Unity returns the instance ID.
        /// </summary>
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = (T)Cloner.Clone(original, false);
            var t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            Cloner.Awaken(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            Runtime.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Runtime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.dontDestroy = true;
        }

        internal static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Runtime.Components(true))
                if (c is T t) return t;
            return null;
        }
    }
}
