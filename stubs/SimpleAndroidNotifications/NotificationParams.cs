// Stand-in for SimpleAndroidNotifications' NotificationParams (plain replacement): one local
// notification to schedule.
using System;
using UnityEngine;

namespace SimpleAndroidNotifications
{
    public sealed class NotificationParams
    {
        public int Id { get; set; }
        public TimeSpan Delay { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Ticker { get; set; }
        public bool Sound { get; set; }
        public bool Vibrate { get; set; }
        public bool Light { get; set; }
        public NotificationIcon SmallIcon { get; set; }
        public Color SmallIconColor { get; set; }
        public string LargeIcon { get; set; }
    }
}
