/*
 * Discovers nearby BLE devices through the shared Plugin.BLE adapter and keeps each distinct
 * device, by Id, as a BaseBluetoothDevice in Devices. The scan methods attach DeviceAdded to the
 * adapter before starting. DeviceAdded records new devices and re-raises every discovery through
 * DeviceDiscovered, and GetDevice later picks a match from what was collected. IsScanning is set
 * by the scan methods and cleared only by StopScan. Devices persists across scans, so results
 * accumulate.
 */
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MobileCommander.Devices
{
    public class BluetoothScanner
    {
        public event DeviceDiscoveredEventHandler? DeviceDiscovered;

        public event EventHandler? ScanTimeoutElapsed;

        public IBluetoothLE BluetoothLE { get; set; }
        public IAdapter Adapter { get; set; }
        /// <summary>
        /// Captured once at construction; the base state handler leaves it unchanged.
        /// </summary>
        public BluetoothState State { get; set; }
        public List<Interfaces.IBluetoothDevice> Devices { get; set; } = new List<Interfaces.IBluetoothDevice>();
        public bool IsScanning { get; set; }

        // Constructor
        public BluetoothScanner()
        {
            BluetoothLE = CrossBluetoothLE.Current;
            Adapter = CrossBluetoothLE.Current.Adapter;
            State = BluetoothLE.State;
            BluetoothLE.StateChanged += OnBLEStateChanged;
        }

        // Capturing the device discovered event and invoking event if there is a subscriber
        protected virtual void OnDeviceDiscovered(object? sender, DeviceEventArgs args)
        {
            DeviceDiscovered?.Invoke(sender, args);
        }

        // Capturing the BLE state change event and invoking event if there is a subscriber
        public virtual void OnBLEStateChanged(object? sender, BluetoothStateChangedArgs eventArgs)
        {

        }

        /// <summary>
        /// Get the device that most closely matches the expected device's properties.
        /// Properities: Name, RSSI
        /// </summary>
        /// <param name="expectedDeviceName"></param>
        /// <returns></returns>
        public Interfaces.IBluetoothDevice? GetDevice(string expectedDeviceName)
        {
            // Keeps the exact-name match with the highest Rssi, and on a tie keeps the earlier
            // entry. Example: Devices holding A at -70, B at -60 and A at -50, asked for A,
            // returns the third entry.
            Interfaces.IBluetoothDevice? bestFit = null;
            int notFoundCount = 0;

            foreach (Interfaces.IBluetoothDevice? device in Devices)
            {
                if (device.Name == expectedDeviceName)
                {
                    // Better RSSI
                    if (bestFit == null)
                    {
                        bestFit = device;
                        continue;
                    }
                    if (device.InnerDevice!.Rssi > bestFit?.InnerDevice!.Rssi)
                        bestFit = device;
                    continue;
                }
                // Counts entries whose name differs; if every entry differs, including when
                // Devices is empty, the method returns null.
                notFoundCount++;
            }

            // Failsafe not found
            if (notFoundCount == Devices.Count())
                return null;

            return bestFit;
        }

        /// <summary>
        /// Scan for Bluetooth devices.
        /// </summary>
        /// <param name="serviceUuids"></param>
        /// <returns></returns>
        public async Task Scan(Guid[]? serviceUuids = null)
        {
            // Sets the timeout on the shared adapter, so it also applies to later ScanSpecific
            // calls, which do not set one. Removing before adding keeps a single DeviceAdded
            // subscription however often a scan starts.
            Adapter.ScanTimeout = 5000;
            Adapter.DeviceDiscovered -= DeviceAdded;
            Adapter.DeviceDiscovered += DeviceAdded;

            // With service UUIDs, only devices advertising those services are reported; without
            // them, all devices are.
            if (serviceUuids != null)
            {
                ScanFilterOptions scanFilterOptions = new()
                {
                    ServiceUuids = serviceUuids
                };

                IsScanning = true;
                await Adapter.StartScanningForDevicesAsync(scanFilterOptions);
                return;
            }
            IsScanning = true;
            await Adapter.StartScanningForDevicesAsync();
        }

        /// <summary>
        /// Scan for a specific device by name.
        /// </summary>
        /// <param name="targetDeviceName"></param>
        /// <returns></returns>
        public async Task ScanSpecific(string targetDeviceName)
        {
            Adapter.DeviceDiscovered -= DeviceAdded;
            Adapter.DeviceDiscovered += DeviceAdded;
            // Only this overload attaches HandleScanTimeout; once attached it stays, so later
            // scans of any kind also raise ScanTimeoutElapsed.
            Adapter.ScanTimeoutElapsed -= HandleScanTimeout;
            Adapter.ScanTimeoutElapsed += HandleScanTimeout;

            IsScanning = true;
            // The advertised name must match exactly, case included.
            await Adapter.StartScanningForDevicesAsync(deviceFilter: x => x.Name == targetDeviceName);
        }

        public async Task ScanSpecific(Guid targetDeviceGuid)
        {
            Adapter.DeviceDiscovered -= DeviceAdded;
            Adapter.DeviceDiscovered += DeviceAdded;

            IsScanning = true;
            await Adapter.StartScanningForDevicesAsync(deviceFilter: x => x.Id == targetDeviceGuid);
        }

        public async Task StopScan()
        {
            IsScanning = false;
            await Adapter.StopScanningForDevicesAsync();
        }
        private void DeviceAdded(object? sender, DeviceEventArgs e)
        {
            // A device found again, by this scan or an earlier one, keeps its one entry
            if (Devices.All(device => device.Id != e.Device.Id))
            {
                // Always the base type, so device-specific subclasses are not created here. Its
                // constructor also attaches the new device to the adapter's connect and disconnect
                // events.
                BaseBluetoothDevice newDevice = new(e.Device);
                Console.WriteLine("Device discovered: " + newDevice.Name);
                Devices.Add(newDevice);
            }
            // Raised for every discovery, repeated or new.
            OnDeviceDiscovered(sender, e);
        }
        /// <summary>
        /// Returns the adapter's devices as they are, without wrapping them or adding them to
        /// Devices.
        /// </summary>
        public IReadOnlyList<IDevice> GetConnectedOrPairedDevices()
        {
            return Adapter.GetSystemConnectedOrPairedDevices();
        }
        public void HandleScanTimeout(object? sender, EventArgs e)
        {
            ScanTimeoutElapsed?.Invoke(sender, e);
        }
    }
}
