// Stands in for iTween's value tweens. ValueTo adds a tween component to the object; each frame it
// eases the value from "from" to "to" (float, Vector2 or Vector3) over "time" simulated seconds and
// calls the "onupdate" method with it on "onupdatetarget", then the "oncomplete" method on
// "oncompletetarget" (both targets default to the tweened object), by name on every script of the
// target, as iTween's SendMessage does. Stop ends the object's tweens without completing them.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutExpo, easeInOutSine }

    Hashtable _Args;
    float _Elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        target.AddComponent<iTween>()._Args = args;
    }

    public static void Stop(GameObject target)
    {
        foreach (Component component in target.components.ToArray())
            if (component is iTween tween)
                tween.End();
    }

    void End()
    {
        _Args = null;
        Destroy(this);
    }

    void Update()
    {
        if (_Args == null)
            return;
        Hashtable args = _Args;
        _Elapsed += Time.deltaTime;
        float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        float t = time > 0 ? Mathf.Clamp01(_Elapsed / time) : 1f;
        EaseType ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
        Send(args["onupdatetarget"], args["onupdate"], Lerp(args["from"], args["to"], Ease(ease, t)));
        if (t < 1f)
            return;
        End();
        Send(args["oncompletetarget"], args["oncomplete"], null);
    }

    static float Ease(EaseType ease, float t)
    {
        if (t >= 1f)
            return 1f;
        if (ease == EaseType.easeOutExpo)
            return 1f - (float)Math.Pow(2, -10 * t);
        return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
    }

    static object Lerp(object from, object to, float t)
    {
        if (from is Vector3 a3)
            return Vector3.Lerp(a3, (Vector3)to, t);
        if (from is Vector2 a2)
            return Vector2.Lerp(a2, (Vector2)to, t);
        return Mathf.Lerp(Convert.ToSingle(from), Convert.ToSingle(to), t);
    }

    void Send(object target, object method, object value)
    {
        if (!(method is string name))
            return;
        GameObject receiver = target as GameObject ?? gameObject;
        foreach (Component script in receiver.components.ToArray())
        {
            MethodInfo info = script.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (script is MonoBehaviour && info != null)
                info.Invoke(script, info.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}
