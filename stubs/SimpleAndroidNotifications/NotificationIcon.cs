// Stand-in for SimpleAndroidNotifications' NotificationIcon (plain replacement): the small icons.
namespace SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell
    }
}
