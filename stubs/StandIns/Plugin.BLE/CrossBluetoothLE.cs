// Stand-in for Plugin.BLE's CrossBluetoothLE: a plain in-memory radio, not a real one. Its adapter scans, connects
// and talks to the simulated peripherals of SimulatedPeripherals.cs that are in range. Tests may turn the radio off
// (State), take a peripheral out of range (InRange) and start it anew (Reset).
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Plugin.BLE
{
    public static class CrossBluetoothLE
    {
        public static SimulatedRadio Current { get; } = new();
    }

    public class SimulatedRadio : IBluetoothLE
    {
        private BluetoothState _state = BluetoothState.On;

        public event EventHandler<BluetoothStateChangedArgs>? StateChanged;

        public SimulatedAdapter Adapter { get; private set; } = null!;
        IAdapter IBluetoothLE.Adapter => Adapter;
        public SimulatedSwing Swing { get; private set; } = null!;
        public SimulatedThermometer Thermometer { get; private set; } = null!;
        public IReadOnlyList<SimulatedPeripheral> Peripherals => [Swing, Thermometer];
        public bool IsOn => State == BluetoothState.On;

        public BluetoothState State
        {
            get => _state;
            set
            {
                _state = value;
                StateChanged?.Invoke(this, new BluetoothStateChangedArgs(value));
            }
        }

        public SimulatedRadio()
        {
            Reset();
        }

        // A radio that is on, with a new adapter and both peripherals new, in range and disconnected
        public void Reset()
        {
            _state = BluetoothState.On;
            Adapter?.StopScanningForDevicesAsync();
            Adapter = new SimulatedAdapter(this);
            Swing = new SimulatedSwing(this);
            Thermometer = new SimulatedThermometer(this);
        }
    }

    public class SimulatedAdapter(SimulatedRadio radio) : IAdapter
    {
        private readonly List<IDevice> _discovered = [];
        private CancellationTokenSource? _scan;

        public event EventHandler<DeviceEventArgs>? DeviceDiscovered;
        public event EventHandler<DeviceEventArgs>? DeviceConnected;
        public event EventHandler<DeviceEventArgs>? DeviceDisconnected;
        public event EventHandler? ScanTimeoutElapsed;

        public int ScanTimeout { get; set; } = 10000;
        public IReadOnlyList<IDevice> DiscoveredDevices => _discovered.ToList();
        public IReadOnlyList<IDevice> ConnectedDevices =>
            radio.Peripherals.Where(p => p.State == DeviceState.Connected).ToList();

        public async Task StartScanningForDevicesAsync(ScanFilterOptions? scanFilterOptions = null,
            Func<IDevice, bool>? deviceFilter = null, bool allowDuplicatesKey = false,
            CancellationToken cancellationToken = default)
        {
            if (!radio.IsOn)
                throw new InvalidOperationException("Bluetooth is off");
            var scan = _scan = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            await Task.Delay(10);
            foreach (SimulatedPeripheral peripheral in radio.Peripherals.ToList())
            {
                // Only ServiceUuids is checked among the filter options, and allowDuplicatesKey is
                // ignored, unlike Plugin.BLE, which passes the other filters and the duplicate
                // setting on to the platform scanner.
                if (scan.IsCancellationRequested || !peripheral.InRange || deviceFilter?.Invoke(peripheral) == false
                    || scanFilterOptions?.ServiceUuids?.Contains(SimulatedPeripheral.ServiceId) == false)
                    continue;
                if (!_discovered.Contains(peripheral))
                    _discovered.Add(peripheral);
                DeviceDiscovered?.Invoke(this, new DeviceEventArgs { Device = peripheral });
            }
            try
            {
                await Task.Delay(ScanTimeout, scan.Token);
                ScanTimeoutElapsed?.Invoke(this, System.EventArgs.Empty);
            }
            catch (OperationCanceledException)
            {
            }
        }

        public Task StopScanningForDevicesAsync()
        {
            _scan?.Cancel();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The cancellation token is ignored, and the connection is made at once.
        /// </summary>
        public Task ConnectToDeviceAsync(IDevice device, CancellationToken cancellationToken = default)
        {
            var peripheral = (SimulatedPeripheral)device;
            if (!radio.IsOn || !peripheral.InRange)
                throw new DeviceConnectionException($"Could not connect to {device.Name}");
            peripheral.State = DeviceState.Connected;
            DeviceConnected?.Invoke(this, new DeviceEventArgs { Device = device });
            return Task.CompletedTask;
        }

        public async Task<IDevice> ConnectToKnownDeviceAsync(Guid deviceGuid, CancellationToken cancellationToken = default)
        {
            IDevice device = radio.Peripherals.FirstOrDefault(p => p.Id == deviceGuid)
                ?? throw new DeviceConnectionException($"Unknown device {deviceGuid}");
            await ConnectToDeviceAsync(device, cancellationToken);
            return device;
        }

        public Task DisconnectDeviceAsync(IDevice device)
        {
            ((SimulatedPeripheral)device).State = DeviceState.Disconnected;
            DeviceDisconnected?.Invoke(this, new DeviceEventArgs { Device = device });
            return Task.CompletedTask;
        }

        /// <summary>
        /// The services argument is ignored, and only devices this adapter connected are returned,
        /// unlike Plugin.BLE, which asks the system for connected or paired devices.
        /// </summary>
        public IReadOnlyList<IDevice> GetSystemConnectedOrPairedDevices(Guid[]? services = null)
        {
            return ConnectedDevices;
        }
    }
}
