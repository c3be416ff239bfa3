// Stand-in for MAUI Essentials' application model and device info, a plain one: the device is an Android phone
// (Android 14); MainThread runs the action at once; Launcher writes what it opens to the console and keeps it in
// Launcher.Opened; every permission is granted unless a test sets Permissions.Granted to false.
namespace Microsoft.Maui.ApplicationModel
{
    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted, Limited }

    public static class Permissions
    {
        public static bool Granted { get; set; } = true;

        public abstract class BasePermission
        {
            public Task<PermissionStatus> CheckStatusAsync() =>
                Task.FromResult(Granted ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        public abstract class BasePlatformPermission : BasePermission { }

        public class LocationWhenInUse : BasePlatformPermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        /// <summary>
        /// Unlike MAUI, which prompts the user, this stub shows no prompt and returns the same
        /// status as CheckStatusAsync.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() => false;
    }

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action) => action();
    }

    public static class Launcher
    {
        public static List<string> Opened { get; } = [];

        public static Task<bool> OpenAsync(Uri uri) => OpenAsync(uri.ToString());

        public static Task<bool> OpenAsync(string uri)
        {
            Console.WriteLine($"[launcher] {uri}");
            Opened.Add(uri);
            return Task.FromResult(true);
        }
    }

    public interface IAppInfo
    {
        string VersionString { get; }
    }

    public static class AppInfo
    {
        public static IAppInfo Current { get; } = new InstalledApp();

        private class InstalledApp : IAppInfo
        {
            /// <summary>
            /// This is a fixed value in the stub, whereas MAUI reads the installed package's
            /// version.
            /// </summary>
            public string VersionString => "1.0.0";
        }
    }
}

namespace Microsoft.Maui.Devices
{
    public readonly record struct DevicePlatform(string Name)
    {
        public static DevicePlatform Android { get; } = new("Android");
        public static DevicePlatform iOS { get; } = new("iOS");
    }

    public interface IDeviceInfo
    {
        DevicePlatform Platform { get; }
        string VersionString { get; }
    }

    public static class DeviceInfo
    {
        public static IDeviceInfo Current { get; } = new AndroidPhone();
        public static DevicePlatform Platform => Current.Platform;

        private class AndroidPhone : IDeviceInfo
        {
            public DevicePlatform Platform => DevicePlatform.Android;
            public string VersionString => "14";
        }
    }
}

namespace Microsoft.Maui.Platform
{
    public static class ViewExtensions { }
}

namespace Microsoft.Maui.Controls.Internals
{
    public class PreserveAttribute : Attribute { }
}
