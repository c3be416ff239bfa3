// Stand-in for Plugin.LocalNotification, a plain one: the phone's notification permission is a flag that a
// request grants, unless a test has the user deny it, and that a test may set.
using Microsoft.Maui.Hosting;

namespace Plugin.LocalNotification
{
    public static class LocalNotificationCenter
    {
        public static PhoneNotifications Current { get; } = new();

        public static MauiAppBuilder UseLocalNotification(this MauiAppBuilder builder) => builder;
    }

    public class PhoneNotifications
    {
        public bool Enabled { get; set; }
        public bool UserDenies { get; set; }
        public int PermissionRequests { get; private set; }

        public Task<bool> AreNotificationsEnabled() => Task.FromResult(Enabled);

        public Task<bool> RequestNotificationPermission()
        {
            PermissionRequests++;
            Enabled = !UserDenies;
            return Task.FromResult(Enabled);
        }
    }
}

namespace Plugin.LocalNotification.AndroidOption
{
    public enum AndroidPriority { Default, Low, High }
}
