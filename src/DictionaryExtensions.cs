/*
 * Every reader goes through Get, which gives null both when the dictionary itself is null and when
 * the key is absent, so a missing key and a JSON null look the same. GetHash and GetEnumerable
 * cast the value, while the scalar readers hand it to Convert with the invariant culture, so a
 * null becomes 0 or false. A double read as int or long is rounded to even, not truncated: 2.5
 * gives 2 and 3.5 gives 4.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Readers for MiniJSON objects: a missing key or a JSON null gives null or the type's default,
/// and numbers (long or double in MiniJSON) are converted to the asked type.
/// </summary>
public static class DictionaryExtensions
{
    public static Dictionary<string, object> GetHash(this Dictionary<string, object> hash, string key)
    {
        // A value of another type, such as a list or a number, gives null here rather than
        // throwing.
        return Get(hash, key) as Dictionary<string, object>;
    }

    public static IEnumerable<Dictionary<string, object>> GetEnumerable(this Dictionary<string, object> hash, string key)
    {
        var list = Get(hash, key) as List<object>;
        // Cast is lazy, so an element that is not an object throws InvalidCastException only once
        // the caller enumerates that element.
        return list == null ? Enumerable.Empty<Dictionary<string, object>>() : list.Cast<Dictionary<string, object>>();
    }

    public static string GetNullableString(this Dictionary<string, object> hash, string key)
    {
        object value = Get(hash, key);
        // The invariant culture keeps a double such as 1.5 as "1.5" on any device locale.
        return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static int GetNullableInt(this Dictionary<string, object> hash, string key)
    {
        return Convert.ToInt32(Get(hash, key), CultureInfo.InvariantCulture);
    }

    public static long GetNullableLong(this Dictionary<string, object> hash, string key)
    {
        return Convert.ToInt64(Get(hash, key), CultureInfo.InvariantCulture);
    }

    public static bool GetNullableBool(this Dictionary<string, object> hash, string key)
    {
        return Convert.ToBoolean(Get(hash, key), CultureInfo.InvariantCulture);
    }

    public static float GetNullableFloat(this Dictionary<string, object> hash, string key)
    {
        return Convert.ToSingle(Get(hash, key), CultureInfo.InvariantCulture);
    }

    private static object Get(Dictionary<string, object> hash, string key)
    {
        object value;
        return hash != null && hash.TryGetValue(key, out value) ? value : null;
    }
}
