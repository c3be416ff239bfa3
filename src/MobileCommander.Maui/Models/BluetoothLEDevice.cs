/*
 * Bluetooth LE counterpart with the same IBluetoothDevice shape: each method only writes a console
 * line and does no device I/O.
 */
using MobileCommander.Maui.Interfaces;

namespace MobileCommander.Maui.Models;

public class BluetoothLEDevice : IBluetoothDevice
{
    public string DeviceName { get; set; } = default!;

    public bool Connect()
    {
        Console.WriteLine("Connecting to Bluetooth LE device: " + DeviceName);
        return true;
    }

    public void Disconnect()
    {
        Console.WriteLine("Disconnecting from Bluetooth LE device: " + DeviceName);
    }

    public void SendMessage(string message)
    {
        // Logs the message text itself, not the device name.
        Console.WriteLine("Sending message to Bluetooth LE device: " + message);
    }
}
