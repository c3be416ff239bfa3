/*
 * Declares the contract for wrapping a BLE device. It covers parameterless lifecycle events, a
 * byte-array notification event, the wrapped adapter and device objects, connection control, and
 * GUID lookups of services and characteristics. BB702ABluetoothDevice calls GetServiceByGuid and
 * GetCharacteristicByGuid to find its endpoints. It calls OnDeviceNotificationReceived for every
 * notify payload.
 */
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;

namespace MobileCommander.Devices.Interfaces;

public delegate void DeviceSetEventHandler();

public delegate void DeviceConnectedEventHandler();

public delegate void DeviceDisconnectedEventHandler();

public delegate void DeviceConnectionExceptionEventHandler();

public delegate void DeviceUnknownExceptionEventHandler();

public delegate void DeviceNotificationReceivedEventHandler(byte[] bytes);

public interface IBluetoothDevice
{
   // Events
   public event DeviceSetEventHandler DeviceSet;
   public event DeviceConnectedEventHandler DeviceConnected;
   public event DeviceDisconnectedEventHandler DeviceDisconnected;
   public event DeviceConnectionExceptionEventHandler DeviceConnectionException;
   public event DeviceUnknownExceptionEventHandler DeviceUnknownException;
   public event DeviceNotificationReceivedEventHandler DeviceNotificationReceived;

   /// <summary>
   /// Exposed as a method because C# only allows an event to be raised from inside its declaring
   /// type; BB702ABluetoothDevice passes each notify payload here.
   /// </summary>
   public void OnDeviceNotificationReceived(byte[] bytes);

   // Device details
   IBluetoothLE BluetoothLE { get; set; }
   IAdapter Adapter { get; set; }
   BluetoothState State { get; set; }
   Guid Id { get; set; }
   IDevice InnerDevice { get; set; }
   string Name { get; set; }
   bool IsConnected { get; }

   // Connection logic
   Task Connect();
   Task Disconnect();
   Task Reconnect();



   // Service and Characteristits logic
   Task<IReadOnlyList<Service>> GetServices();
   /// <summary>
   /// The nullable results mean a lookup that finds nothing can return null instead of throwing.
   /// </summary>
   Task<Service?> GetServiceByGuid(Guid guid);
   Task<IReadOnlyList<Characteristic>> GetCharacteristics(Service service);
   Task<Characteristic?> GetCharacteristicByGuid(Service service, Guid guid);
}
