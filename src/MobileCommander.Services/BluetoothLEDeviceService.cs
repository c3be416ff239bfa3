/*
 * Declares a class with only an empty parameterless constructor and no behaviour.
 */
namespace MobileCommander.Services
{
    public class BluetoothLEDeviceService
    {
        public BluetoothLEDeviceService()
        {
        }
    }
}
