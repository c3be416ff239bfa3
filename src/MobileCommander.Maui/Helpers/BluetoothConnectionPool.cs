using MobileCommander.Devices.Interfaces;
using MobileCommander.Maui.Models;

namespace MobileCommander.Maui.Helpers;

public abstract class BluetoothConnectionPool
{
    public Dictionary<string, IBluetoothDevice>? BluetoothConnections
    {
        get => _collection;
    }

    public void CleanDevice(string uniqueIdentfier)
    {
        _collection.Remove(uniqueIdentfier);
    }

    protected bool Insert(string uniqueIdentfier, IBluetoothDevice device)
    {
        if (_collection.ContainsKey(uniqueIdentfier))
        {
            return false;
        }

        _collection.Add(uniqueIdentfier, device);
        return true;
    }

    protected IBluetoothDevice? Search(string uniqueIdentfier)
    {
        if (_collection.ContainsKey(uniqueIdentfier))
        {
            return _collection[uniqueIdentfier];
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
                    _ = Task.Run(() => device.Value.Disconnect());
                }
            }
        }
    }

    private readonly Dictionary<string, IBluetoothDevice> _collection = new();
}
