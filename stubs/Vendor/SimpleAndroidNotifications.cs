// Stands in for the Simple Android Notifications plug-in: what is scheduled is kept in
// NotificationManager.Scheduled until CancelAll moves it to NotificationManager.Cancelled; both are
// written to the log. Nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell }

    public static class NotificationManager
    {
        internal static readonly List<string> Scheduled = new List<string>();
        internal static readonly List<string> Cancelled = new List<string>();

        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell, bool silent = false)
        {
            string text = "in " + delay + ": " + title + ": " + message;
            Scheduled.Add(text);
            Debug.Log("[Notifications] scheduled " + text);
        }

        public static void CancelAll()
        {
            Debug.Log("[Notifications] cancelled " + Scheduled.Count);
            Cancelled.AddRange(Scheduled);
            Scheduled.Clear();
        }
    }
}
