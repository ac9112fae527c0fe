// Stand-in for SimpleAndroidNotifications' NotificationManager (plain replacement, no device
// notifications): keeps the scheduled notifications by id and logs each Send and Cancel to the
// console.
using System.Collections.Generic;

namespace SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        private static readonly List<NotificationParams> s_scheduled = new List<NotificationParams>();

        public static IList<NotificationParams> scheduled
        {
            get { return s_scheduled.AsReadOnly(); }
        }

        public static void Send(NotificationParams notification)
        {
            s_scheduled.RemoveAll(o => o.Id == notification.Id);
            s_scheduled.Add(notification);
            UnityEngine.Debug.Log("Notification " + notification.Id + " scheduled in " + notification.Delay + ": " + notification.Message);
        }

        public static void Cancel(int id)
        {
            s_scheduled.RemoveAll(o => o.Id == id);
            UnityEngine.Debug.Log("Notification " + id + " cancelled");
        }
    }
}
