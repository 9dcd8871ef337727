// Stands in for UnityEngine.JsonUtility with Unity's serialisation rules; System.Text.Json writes and parses the text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly Assembly engine = typeof(Object).Assembly;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var w = new Utf8JsonWriter(ms, options))
            {
                // Unity throws an ArgumentException for engine objects other than MonoBehaviour
                // and ScriptableObject; this stub writes them, a GameObject or Transform as {}.
                var t = obj.GetType();
                if (Element(t) != null || t.IsPrimitive || obj is string) { w.WriteStartObject(); w.WriteEndObject(); }
                else WriteObject(w, obj, t, 0);
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            try
            {
                using var doc = JsonDocument.Parse(json);
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                // Unity throws an ArgumentException when T is abstract or derives from
                // UnityEngine.Object; this stub makes no such check.
                return (T)ReadObject(doc.RootElement, typeof(T));
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        static Type Element(Type t) =>
            t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        // The field types Unity serialises; arrays and lists hold no arrays or lists.
        internal static bool Supported(Type t, bool element = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var e = Element(t);
            if (e != null) return !element && Supported(e, true);
            if (t.Assembly == engine) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        // Public and [SerializeField] fields, base classes first; never the engine's own classes' fields.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && (t.Assembly != engine || type.IsValueType); t = t.BaseType)
                chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false) || t.Assembly == engine)
                        && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Supported(f.FieldType))
                        yield return f;
        }

        internal static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
            ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);

        static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
        {
            w.WriteStartObject();
            if (obj is Rect r)
            {
                w.WriteNumber("x", r.x); w.WriteNumber("y", r.y); w.WriteNumber("width", r.width); w.WriteNumber("height", r.height);
            }
            else if (depth <= MaxDepth)
                foreach (var f in Fields(t))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive || t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", 0); w.WriteEndObject(); }
            else if (Element(t) is Type e)
            {
                w.WriteStartArray();
                if (v != null) foreach (var item in (IEnumerable)v) WriteValue(w, item, e, depth);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? New(t), t, depth);
        }

        static object ReadObject(JsonElement json, Type t)
        {
            if (t == typeof(Rect))
                return new Rect(Float(json, "x"), Float(json, "y"), Float(json, "width"), Float(json, "height"));
            var obj = New(t);
            foreach (var f in Fields(t))
                if (json.TryGetProperty(f.Name, out var v) && Read(v, f.FieldType, out var value))
                    f.SetValue(obj, value);
            return obj;
        }

        static float Float(JsonElement json, string name) => json.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : 0;

        // Converts a JSON value to the field's type; a value of the wrong kind leaves the field alone.
        static bool Read(JsonElement v, Type t, out object value)
        {
            value = null;
            switch (v.ValueKind)
            {
                case JsonValueKind.String when t == typeof(string):
                    value = v.GetString(); return true;
                case JsonValueKind.True or JsonValueKind.False when t == typeof(bool):
                    value = v.GetBoolean(); return true;
                case JsonValueKind.Number when t.IsEnum:
                    value = Enum.ToObject(t, v.GetInt64()); return true;
                case JsonValueKind.Number when t.IsPrimitive && t != typeof(bool):
                    value = v.TryGetInt64(out var l) ? Convert.ChangeType(l, t) : Convert.ChangeType(v.GetDouble(), t); return true;
                case JsonValueKind.Object when !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && Element(t) == null && t != typeof(string):
                    value = ReadObject(v, t); return true;
                case JsonValueKind.Array when Element(t) is Type e:
                    var list = new List<object>();
                    foreach (var item in v.EnumerateArray())
                        list.Add(Read(item, e, out var x) ? x : e.IsValueType ? Activator.CreateInstance(e) : null);
                    if (t.IsArray)
                    {
                        var a = Array.CreateInstance(e, list.Count);
                        for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
                        value = a;
                    }
                    else
                    {
                        var l2 = (IList)Activator.CreateInstance(t);
                        foreach (var x in list) l2.Add(x);
                        value = l2;
                    }
                    return true;
            }
            return false;
        }
    }
}
