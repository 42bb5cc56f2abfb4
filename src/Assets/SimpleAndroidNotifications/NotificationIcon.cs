/*
 * Six notification icon choices, numbered 0 to 5; Bell is the default.
 */
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Clock,
        Event,
        Heart,
        Message,
        Star,
    }
}
