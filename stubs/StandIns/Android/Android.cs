// Stand-in for the Android platform types that the app names (Mono.Android and the Material library): it runs on
// no Android, so these views never appear as a control's platform view here.
namespace Android.Manifest
{
    public static class Permission
    {
        public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
        public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        public const string Bluetooth = "android.permission.BLUETOOTH";
        public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
        public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
        public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
        public const string BluetoothAdvertise = "android.permission.BLUETOOTH_ADVERTISE";
    }
}

namespace Android.Widget
{
    public class SeekBar
    {
        public string? ContentDescription { get; set; }
    }
}

namespace Google.Android.Material.ImageView
{
    public class ShapeableImageView
    {
        public string? ContentDescription { get; set; }
    }
}
