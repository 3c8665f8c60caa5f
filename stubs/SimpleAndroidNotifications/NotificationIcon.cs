// Stand-in for the SimpleAndroidNotifications asset: only the icon enum that NotificationParams holds.
namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Message, Star }
}
