using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

namespace MobileCommander.Maui.AppPermissions;

internal class BluetoothPermissions : Permissions.BasePlatformPermission
{
#if ANDROID
    public override (string androidPermission, bool isRuntime)[] RequiredPermissions
    {
        get
        {
            var permissions = new List<(string androidPermission, bool isRuntime)>();
            permissions.Add((global::Android.Manifest.Permission.AccessCoarseLocation, true));
            permissions.Add((global::Android.Manifest.Permission.AccessFineLocation, true));
            permissions.Add((global::Android.Manifest.Permission.Bluetooth, true));
            permissions.Add((global::Android.Manifest.Permission.BluetoothAdmin, true));

            var osVersion = DeviceInfo.Current.VersionString;
            if (Convert.ToInt32(osVersion.Split('.')[0]) >= 12)
            {
                permissions.Add((global::Android.Manifest.Permission.BluetoothScan, true));
                permissions.Add((global::Android.Manifest.Permission.BluetoothConnect, true));
                permissions.Add((global::Android.Manifest.Permission.BluetoothAdvertise, true));
            }

            return permissions.ToArray();
        }
    }
#endif
}
