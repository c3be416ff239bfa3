/*
 * A contract for a named Bluetooth device that can connect, disconnect and send a text message.
 */
namespace MobileCommander.Maui.Interfaces;

public interface IBluetoothDevice
{
    string DeviceName { get; set; }

    bool Connect();
    void Disconnect();
    void SendMessage(string message);
}
