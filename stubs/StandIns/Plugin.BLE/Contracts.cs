// Stand-in for Plugin.BLE's contracts (Plugin.BLE.Abstractions.*): only the members that this project calls.
// Behind them stands SimulatedRadio (CrossBluetoothLE.cs), an in-memory radio with simulated peripherals.
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE.Abstractions.Contracts
{
    public enum BluetoothState { Unknown, Unavailable, Unauthorized, TurningOn, On, TurningOff, Off }

    public interface IBluetoothLE
    {
        event EventHandler<BluetoothStateChangedArgs> StateChanged;
        BluetoothState State { get; }
        bool IsOn { get; }
        IAdapter Adapter { get; }
    }

    public interface IAdapter
    {
        event EventHandler<DeviceEventArgs> DeviceDiscovered;
        event EventHandler<DeviceEventArgs> DeviceConnected;
        event EventHandler<DeviceEventArgs> DeviceDisconnected;
        event EventHandler ScanTimeoutElapsed;
        int ScanTimeout { get; set; }
        IReadOnlyList<IDevice> DiscoveredDevices { get; }
        IReadOnlyList<IDevice> ConnectedDevices { get; }
        Task StartScanningForDevicesAsync(ScanFilterOptions? scanFilterOptions = null, Func<IDevice, bool>? deviceFilter = null,
            bool allowDuplicatesKey = false, CancellationToken cancellationToken = default);
        Task StopScanningForDevicesAsync();
        Task ConnectToDeviceAsync(IDevice device, CancellationToken cancellationToken = default);
        Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, CancellationToken cancellationToken = default);
        Task DisconnectDeviceAsync(IDevice device);
        IReadOnlyList<IDevice> GetSystemConnectedOrPairedDevices(Guid[]? services = null);
    }

    public interface IDevice
    {
        Guid Id { get; }
        string Name { get; }
        int Rssi { get; }
        DeviceState State { get; }
        Task<IReadOnlyList<IService>> GetServicesAsync(CancellationToken cancellationToken = default);
        Task<IService> GetServiceAsync(Guid id, CancellationToken cancellationToken = default);
    }

    public interface IService
    {
        Task<IReadOnlyList<ICharacteristic>> GetCharacteristicsAsync(CancellationToken cancellationToken = default);
        Task<ICharacteristic> GetCharacteristicAsync(Guid id, CancellationToken cancellationToken = default);
    }

    public interface ICharacteristic
    {
        event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;
        byte[] Value { get; }
        bool CanRead { get; }
        bool CanWrite { get; }
        bool CanUpdate { get; }
        Task<(byte[] data, int resultCode)> ReadAsync(CancellationToken cancellationToken = default);
        Task<int> WriteAsync(byte[] data, CancellationToken cancellationToken = default);
        Task StartUpdatesAsync(CancellationToken cancellationToken = default);
        Task StopUpdatesAsync(CancellationToken cancellationToken = default);
    }
}

namespace Plugin.BLE.Abstractions
{
    using Plugin.BLE.Abstractions.Contracts;

    public enum DeviceState { Disconnected, Connecting, Connected, Limited }

    public class ScanFilterOptions
    {
        public Guid[]? ServiceUuids { get; set; }
    }
}

namespace Plugin.BLE.Abstractions.EventArgs
{
    using Plugin.BLE.Abstractions.Contracts;

    public class DeviceEventArgs : System.EventArgs
    {
        public IDevice Device { get; init; } = null!;
    }

    public class BluetoothStateChangedArgs(BluetoothState newState) : System.EventArgs
    {
        public BluetoothState NewState { get; } = newState;
    }

    public class CharacteristicUpdatedEventArgs(ICharacteristic characteristic) : System.EventArgs
    {
        public ICharacteristic Characteristic { get; } = characteristic;
    }
}

namespace Plugin.BLE.Abstractions.Exceptions
{
    public class DeviceConnectionException(string message) : Exception(message);
}

namespace Plugin.BLE.Abstractions.Extensions
{
    public static class GuidExtension
    {
        // The Bluetooth base UUID with a 16-bit partial: 0000xxxx-0000-1000-8000-00805f9b34fb
        public static Guid UuidFromPartial(this int partial)
        {
            return Guid.Parse($"0000{partial & 0xFFFF:x4}-0000-1000-8000-00805f9b34fb");
        }
    }
}
