/*
 * A messenger message whose value is an IBluetoothDevice from MobileCommander.Devices.Interfaces,
 * not the app's own interface of that name.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using MobileCommander.Devices.Interfaces;

namespace MobileCommander.Maui.Messages;

public class BluetoothDeviceMessage : ValueChangedMessage<IBluetoothDevice>
{
    public BluetoothDeviceMessage(IBluetoothDevice value) : base(value)
    {
    }
}
