// Stand-in for SimpleAndroidNotifications' NotificationManager (plain replacement, no device
// notifications): logs each Send and Cancel to the console.
namespace SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public static void Send(NotificationParams notification)
        {
            UnityEngine.Debug.Log("Notification " + notification.Id + " scheduled in " + notification.Delay + ": " + notification.Message);
        }

        public static void Cancel(int id)
        {
            UnityEngine.Debug.Log("Notification " + id + " cancelled");
        }
    }
}
