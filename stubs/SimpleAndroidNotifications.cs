// Stand-in for the Simple Android Notifications plug-in: NotificationManager records the local
// notifications it is asked to schedule (and logs them); nothing reaches a device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public class Entry
        {
            public int Id;
            public TimeSpan Delay;
            public string Title, Message;
            public Color SmallIconColor;
            public NotificationIcon SmallIcon;
        }

        static int lastId;

        /// <summary>Notifications scheduled and not cancelled.</summary>
        public static readonly List<Entry> Scheduled = new List<Entry>();

        static NotificationManager() { Engine.OnReset += () => { Scheduled.Clear(); lastId = 0; }; }

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            var entry = new Entry { Id = ++lastId, Delay = delay, Title = title, Message = message, SmallIconColor = smallIconColor, SmallIcon = smallIcon };
            Scheduled.Add(entry);
            Debug.Log("[Notifications] #" + entry.Id + " in " + delay + ": " + title + " / " + message);
            return entry.Id;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Debug.Log("[Notifications] all cancelled");
        }
    }
}
