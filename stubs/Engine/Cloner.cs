// Instantiate for the engine stand-in: deep copies of GameObject trees, with references inside the copy pointing at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StubEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, bool awaken = true)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                // Anything that is not a GameObject or a component is copied field by field with
                // MemberwiseClone, so its reference fields, such as lists, stay shared with the
                // original. Unity's Instantiate gives such an object its own copy of its
                // serialised data.
                var asset = (Object)memberwiseClone.Invoke(original, null);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Shell(go, map);
            copy.name = go.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            var result = (Object)map[original];
            if (awaken) Awaken(result);
            return result;
        }

        internal static void Awaken(Object copy)
        {
            var go = copy as GameObject ?? ((Component)copy).gameObject;
            Runtime.ActivationChanged(go);
        }

        // The copy's objects and components, with no fields copied yet; the new root starts as a root object.
        static GameObject Shell(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name) { layer = src.layer };
            dst.m_Active = src.m_Active;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                dst.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var cc = Shell(child.gameObject, map);
                cc.transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        // Unity copies what it serialises: for the game's classes, public and [SerializeField] fields of the
        // types it can serialise (handlers are carried over too); the engine's own classes keep all their state.
        static bool Serialised(FieldInfo f) =>
            !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral &&
            (f.DeclaringType.Assembly == engine || (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                && (JsonUtility.Supported(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)));

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (Serialised(f)) f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            var type = v.GetType();
            if (v is Object || type.IsPrimitive || type.IsEnum || v is string) return v;
            // Plain delegate fields are carried over here and rebound to the copy. Unity does not
            // serialise plain C# delegates, so it leaves them out of an instantiated copy.
            if (v is Delegate d) return Remap(d, map);
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) nl.Add(Copy(e, map));
                return nl;
            }
            if (type.IsValueType && type.Assembly != typeof(object).Assembly || type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                var n = type.IsValueType ? v : JsonUtility.New(type);
                if (!type.IsValueType) map[v] = n;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                        if (Serialised(f) || type.IsValueType) f.SetValue(n, Copy(f.GetValue(v), map));
                return n;
            }
            return v;
        }

        // A handler on an object of the original tree calls the same method on the copy.
        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var one in d.GetInvocationList())
            {
                var n = one.Target != null && map.TryGetValue(one.Target, out var target)
                    ? Delegate.CreateDelegate(one.GetType(), target, one.Method)
                    : one;
                result = Delegate.Combine(result, n);
            }
            return result;
        }
    }
}
