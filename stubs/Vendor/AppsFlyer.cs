// Stands in for the AppsFlyer SDK: each event is recorded in AppsFlyer.Events and written to the log.
using System.Collections.Generic;
using StubVendor;

public static class AppsFlyer
{
    internal static readonly List<string> Events = new List<string>();

    public static void setAppID(string appID) => UnityEngine.Debug.Log("[AppsFlyer] app " + appID);

    public static void init(string devKey) => UnityEngine.Debug.Log("[AppsFlyer] started");

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) => EventLog.Record(Events, "AppsFlyer", eventName, eventValues);
}
