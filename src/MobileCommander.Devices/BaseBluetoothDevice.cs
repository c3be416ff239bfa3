/*
 * Wraps one Plugin.BLE device so the rest of the app handles connection, discovery and
 * notifications through its own events and its own Service and Characteristic wrappers. The
 * constructor hooks the shared radio and adapter. The adapter's connect and disconnect events
 * cover every device, so they are filtered by Id before this object raises DeviceConnected or
 * DeviceDisconnected. Connect, Disconnect and Reconnect report failures as
 * DeviceConnectionException or DeviceUnknownException events instead of throwing. Service lookups
 * return fresh wrappers that point back to this device, and device-specific subclasses reach their
 * characteristics through them.
 */
using MobileCommander.Devices.Interfaces;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.BLE.Abstractions.EventArgs;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System;

namespace MobileCommander.Devices
{
    public class BaseBluetoothDevice : Interfaces.IBluetoothDevice, IDisposable
    {
        public event DeviceSetEventHandler? DeviceSet;
        public event DeviceConnectedEventHandler? DeviceConnected;
        public event DeviceDisconnectedEventHandler? DeviceDisconnected;
        public event DeviceConnectionExceptionEventHandler? DeviceConnectionException;
        public event DeviceUnknownExceptionEventHandler? DeviceUnknownException;
        public event DeviceNotificationReceivedEventHandler? DeviceNotificationReceived;

        public IBluetoothLE BluetoothLE { get; set; }
        public IAdapter Adapter { get; set; }
        public Guid Id { get; set; }
        public Guid ServiceGuid { get; set; }
        public Guid NotifyCharacteristicGuid { get; set; }
        public Guid WriteCharacteristicGuid { get; set; }
        public string Name { get; set; } = "";
        public IDevice? InnerDevice { get; set; }
        /// <summary>
        /// Read from the radio once in the constructor; the base state handler does not update it.
        /// </summary>
        public BluetoothState State { get; set; }
        public List<Service> KnownServices { get; set; } = new List<Service>();
        /// <summary>
        /// Dereferences InnerDevice without a check, so reading this while InnerDevice is null
        /// throws.
        /// </summary>
        public bool IsConnected => InnerDevice!.State == DeviceState.Connected;
        public string MacAddress { get; set; } = "";
        public virtual string ExpectedDeviceName { get; set; } = "";
        public Service? Service { get; set; }
        public Characteristic? NotifyCharacteristic { get; set; }
        public Characteristic? WriteCharacteristic { get; set; }

        public BaseBluetoothDevice(IDevice innerDevice)
        {
            Id = innerDevice.Id;
            Name = innerDevice.Name;
            InnerDevice = innerDevice;
            // CrossBluetoothLE.Current is the process-wide instance, so the handlers attached
            // below keep this object reachable until Dispose removes them.
            BluetoothLE = CrossBluetoothLE.Current;
            Adapter = CrossBluetoothLE.Current.Adapter;
            State = BluetoothLE.State;
            BluetoothLE.StateChanged += OnBLEStateChanged;
            Adapter.DeviceConnected += OnAdapterDeviceConnected;
            Adapter.DeviceDisconnected += OnAdapterDeviceDisconnected;
        }

        /// <summary>
        /// The adapter reports every device; comparing Id passes on only this device's events.
        /// </summary>
        private void OnAdapterDeviceConnected(object? sender, DeviceEventArgs eventArgs) { if (eventArgs.Device.Id == Id) OnDeviceConnected(); }
        private void OnAdapterDeviceDisconnected(object? sender, DeviceEventArgs eventArgs) { if (eventArgs.Device.Id == Id) OnDeviceDisconnected(); }

        // Releases the handlers on the radio and adapter, which outlive this device
        public void Dispose()
        {
            BluetoothLE.StateChanged -= OnBLEStateChanged;
            Adapter.DeviceConnected -= OnAdapterDeviceConnected;
            Adapter.DeviceDisconnected -= OnAdapterDeviceDisconnected;
        }

        /// <summary>
        /// Empty hook for subclasses to override; it is already attached to the radio in the
        /// constructor.
        /// </summary>
        public virtual void OnBLEStateChanged(object? sender, BluetoothStateChangedArgs eventArgs)
        {

        }

        protected virtual void OnDeviceSet()
        {
            DeviceSet?.Invoke();
        }
        protected virtual void OnDeviceConnected()
        {
            DeviceConnected?.Invoke();
        }

        protected virtual void OnDeviceDisconnected()
        {
            DeviceDisconnected?.Invoke();
        }

        protected virtual void OnDeviceConnectionException()
        {
            DeviceConnectionException?.Invoke();
        }

        protected virtual void OnDeviceUnknownException()
        {
            DeviceUnknownException?.Invoke();
        }

        public virtual void OnDeviceNotificationReceived(byte[] bytes)
        {
            DeviceNotificationReceived?.Invoke(bytes);
        }

        /// <summary>
        /// Skips the call when the device is already connected. Errors are reported only through
        /// events, so the returned task completes normally either way, and callers must listen to
        /// DeviceConnectionException or DeviceUnknownException to learn of a failure. The specific
        /// catch comes first so connection errors are told apart from all others.
        /// </summary>
        public async Task Connect()
        {
            try
            {
                if (InnerDevice!.State != DeviceState.Connected)
                    await Adapter.ConnectToDeviceAsync(InnerDevice);
            }
            catch (DeviceConnectionException)
            {
                OnDeviceConnectionException();
            }
            catch (Exception)
            {
                OnDeviceUnknownException();
            }
        }
        public async Task Disconnect()
        {
            try
            {
                if (InnerDevice!.State == DeviceState.Connected)
                    await Adapter.DisconnectDeviceAsync(InnerDevice);
            }
            catch (DeviceConnectionException)
            {
                OnDeviceConnectionException();
            }
            catch (Exception)
            {
                OnDeviceUnknownException();
            }
        }
        /// <summary>
        /// Looks the device up by Id through the adapter and replaces InnerDevice with the result,
        /// so later calls use the new handle. On failure the assignment never happens, InnerDevice
        /// keeps its old value, and an event is raised.
        /// </summary>
        public async Task Reconnect()
        {
            try
            {
                InnerDevice = await Adapter.ConnectToKnownDeviceAsync(Id);
            }
            catch (DeviceConnectionException)
            {
                OnDeviceConnectionException();
            }
            catch (Exception)
            {
                OnDeviceUnknownException();
            }
        }
        /// <summary>
        /// The await comes before Clear, so a failed fetch throws and leaves KnownServices as it
        /// was. Each service gets two separate wrappers, one for the returned list and one for
        /// KnownServices, so the two collections never share objects.
        /// </summary>
        public async Task<IReadOnlyList<Service>> GetServices()
        {
            List<Service> serviceList = new();

            IReadOnlyList<IService> innerServices = await InnerDevice!.GetServicesAsync();
            KnownServices.Clear();
            foreach (IService service in innerServices)
            {
                serviceList.Add(new Service(this, service));
                KnownServices.Add(new Service(this, service));
            }

            return serviceList;
        }
        /// <summary>
        /// Returns null when the library finds no service with that GUID.
        /// </summary>
        public async Task<Service?> GetServiceByGuid(Guid guid)
        {
            IService? innerService = await InnerDevice!.GetServiceAsync(guid);
            return innerService == null ? null : new Service(this, innerService);
        }
        public async Task<IReadOnlyList<Characteristic>> GetCharacteristics(Service service)
        {
            return await service.GetCharacteristicsAsync();
        }
        public async Task<Characteristic> GetCharacteristicByGuid(Service service, Guid guid)
        {
            return await service.GetCharacteristicAsync(guid);
        }
    }
}
