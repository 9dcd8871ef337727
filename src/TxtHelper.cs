/*
 * Converts text to values of enum type T with case-sensitive Enum.Parse, which throws on any name
 * T does not define.
 */
using System;

public static class TxtHelper
{
    public static T ToEnum<T>(string str)
    {
        return (T)Enum.Parse(typeof(T), str);
    }

    // From string like: "Switch", "Collector", "Transporter"
    public static T[] ToEnumArray<T>(string str)
    {
        // Quotes become spaces that Trim later removes, so a comma-separated list of quoted names
        // parses item by item.
        str = str.Replace('"', ' ');
        string[] strArray = str.Split(',');
        T[] result = new T[strArray.Length];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = (T)Enum.Parse(typeof(T), strArray[i].Trim());
        }
        return result;
    }
}
