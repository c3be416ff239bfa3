/*
 * Implements IBluetoothDevice for Bluetooth Classic by only writing each action to the console; no
 * device is contacted.
 */
using MobileCommander.Maui.Interfaces;

namespace MobileCommander.Maui.Models;

public class BluetoothClassicDevice : IBluetoothDevice
{
    public string DeviceName { get; set; } = default!;

    public bool Connect()
    {
        Console.WriteLine("Connecting to Bluetooth Classic device: " + DeviceName);
        // Success is reported every time, since nothing here can fail.
        return true;
    }

    public void Disconnect()
    {
        Console.WriteLine("Disconnecting from Bluetooth Classic device: " + DeviceName);
    }

    public void SendMessage(string message)
    {
        Console.WriteLine("Sending message to Bluetooth Classic device: " + message);
    }
}
