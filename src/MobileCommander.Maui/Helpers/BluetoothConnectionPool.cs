/*
 * Keeps Bluetooth devices in a dictionary keyed by a string identifier, which derived classes fill
 * through Insert. Insert refuses a duplicate key and returns false rather than replacing the
 * entry. Search returns null for an unknown key, and CleanDevice removes one entry. The property
 * and the getter both hand out the live dictionary, which is created with the object and never
 * reassigned.
 */
using MobileCommander.Devices.Interfaces;
using MobileCommander.Maui.Models;

namespace MobileCommander.Maui.Helpers;

public abstract class BluetoothConnectionPool
{
    public Dictionary<string, IBluetoothDevice>? BluetoothConnections
    {
        get => _collection;
    }

    public void CleanDevice(string uniqueIdentifier)
    {
        _collection.Remove(uniqueIdentifier);
    }

    protected bool Insert(string uniqueIdentifier, IBluetoothDevice device)
    {
        if (_collection.ContainsKey(uniqueIdentifier))
        {
            return false;
        }

        _collection.Add(uniqueIdentifier, device);
        return true;
    }

    protected IBluetoothDevice? Search(string uniqueIdentifier)
    {
        if (_collection.ContainsKey(uniqueIdentifier))
        {
            return _collection[uniqueIdentifier];
        }

        return null;
    }

    public Dictionary<string, IBluetoothDevice>? GetBluetoothConnections()
    {
        return _collection;
    }

    public void DisconnectAllDevices()
    {
        var bluetoothDevices = GetBluetoothConnections();

        if( bluetoothDevices != null)
        {
            foreach (var device in bluetoothDevices)
            {
                if (device.Value != null)
                {
                    // Each Disconnect runs on the thread pool without being awaited, so this
                    // method returns before the devices have finished disconnecting.
                    _ = Task.Run(() => device.Value.Disconnect());
                }
            }
        }
    }

    private readonly Dictionary<string, IBluetoothDevice> _collection = new();
}
