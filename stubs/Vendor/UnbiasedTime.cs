// Stands in for the Unbiased Time plug-in: the device clock is trusted, so Now() is the engine stand-in's device clock.
using System;
using StubEngine;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    static UnbiasedTime _Instance;

    // Created on first use and kept across scenes, like the plug-in's own singleton.
    public static UnbiasedTime Instance
    {
        get
        {
            if (_Instance == null)
            {
                var go = new GameObject("UnbiasedTimeSingleton");
                DontDestroyOnLoad(go);
                _Instance = go.AddComponent<UnbiasedTime>();
            }
            return _Instance;
        }
    }

    public DateTime Now() => Host.Clock;

    // The plug-in saves its clock offset here; a trusted clock has none.
    public void OnApplicationPause(bool pause) { }
}
