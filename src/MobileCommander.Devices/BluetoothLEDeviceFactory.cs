/*
 * Declares an empty factory class with no members beyond a constructor.
 */
namespace MobileCommander.Devices
{
    public class BluetoothLEDeviceFactory
    {
        public BluetoothLEDeviceFactory()
        {
        }
    }
}
