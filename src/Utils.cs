/*
 * Shared helpers that convert 0–255 colour channels, group score digits, format durations as text
 * in several styles and check GUID strings.
 */
using UnityEngine;

public static class Utils
{
    public static string Day = "d";
    public static string Hour = "h";
    public static string Min = "min";
    public static string Sec = "sec";

    public static Color ToColor(int r, int g, int b)
    {
        // Channels 0–255 map to 0–1, and alpha stays 1.
        return new Color((float)r / 255f, (float)g / 255f, (float)b / 255f);
    }

    public static string ScoreToString(int score)
    {
        var separator = " ";
        var text = score.ToString();
        // Inserts the separator every three digits from the right. Example: 1234567 gets spaces at
        // index 4 and then index 1, giving "1 234 567".
        for (int s = text.Length - 3; s > 0; s -= 3)
        {
            text = text.Insert(s, separator);
        }
        return text;
    }

    public static string TimeToMinSec(float time)
    {
        // Fractions are dropped. For example, 90.7 gives "1min 30sec", 120 gives "2min", and
        // anything under one second gives "0".
        var t = (int)time;
        var min = t / 60;
        var sec = t % 60;
        var str = string.Empty;
        if (min > 0)
        {
            str += min + Min;
        }
        if (sec > 0)
        {
            if (min > 0)
                str += " ";
            str += sec + Sec;
        }
        if (min == 0 && sec == 0)
            return "0";
        return str;
    }

    public static string TimeToStringClever(float time)
    {
        var t = (int)time;
        // For example, 90061 seconds gives "1d 1h". Under an hour the result is m:ss, so 125 gives
        // "2:05".
        var day = t / 86400;
        var hour = (t / 3600) % 24;
        var min = (t / 60) % 60;
        var sec = t % 60;
        if (day > 0)
        {
            return day + Day + " " + hour + Hour;
        }
        if (hour > 0)
        {
            return hour + Hour + " " + min + Min;
        }
        string str = sec.ToString();
        if (str.Length == 1) str = "0" + str;
        str = min + ":" + str;
        return str;
    }

    public static string TimeToStringClever2(float time)
    {
        var t = (int)time;
        // Hours are rounded to the nearest whole hour, so 2700 seconds (0.75 h) shows as "1h".
        // Only times that round to zero hours use m:ss.
        var hour = Mathf.RoundToInt(t / 3600f);
        var min = (t / 60) % 60;
        var sec = t % 60;
        if (hour > 0)
        {
            return hour + Hour;
        }
        string str = sec.ToString();
        if (str.Length == 1) str = "0" + str;
        str = min + ":" + str;
        return str;
    }

    public static string TimeToStringMS(float time)
    {
        // Minutes do not wrap at an hour: 3725 seconds gives "62:05".
        var t = (int)time;
        var m = (t / 60).ToString();
        var s = (t % 60).ToString();
        if (s.Length == 1) s = "0" + s;
        return m + ":" + s;
    }

    public static string TimeToStringMilliseconds(float time, string tag)
    {
        var totalsecond = (int)time;
        var m = (totalsecond / 60).ToString();
        var s = (totalsecond % 60).ToString();
        if (s.Length == 1) s = "0" + s;
        // Milliseconds are padded to three digits; a fraction that rounds to 1000 shows as 999.
        var milliseconds = Mathf.Min(Mathf.RoundToInt(1000f * (time - totalsecond)), 999);
        var str = milliseconds.ToString();
        // Example: 2.05 gives 50 ms, padded to "050", so the result is "0:02", the tag, then
        // ":050".
        if (str.Length == 1) str = "00" + str;
        else if (str.Length == 2) str = "0" + str;
        return m + ":" + s + tag + ":" + str;
    }

    public static bool IsGuid(string id)
    {
        try
        {
            // An unparsable string and the empty GUID both give false.
            return new System.Guid(id) != System.Guid.Empty;
        }
        catch
        {
            return false;
        }
    }
}
