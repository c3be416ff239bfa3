/*
 * Handles one press of the product page's connect button. It first makes sure Bluetooth is
 * available, then reconnects, scans, disconnects or reports that no devices are available,
 * depending on state. Scan creates the scanner on first use and wires its discovery and timeout
 * events to the view model's subscribers. ProcessDeviceConnection picks one action per press in a
 * fixed priority order. The connect button text both shows progress and serves as state, since
 * disconnection is chosen only when it reads the connected status.
 */
using MobileCommander.Maui.ViewModels.BB702A;
using Devices = MobileCommander.Devices;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeScanAsyncCommand : InvokeAsyncCommand
{
    private static bool IsSubscribed { get; set; }

    public override async Task ExecuteAsync(ProductPageViewModel productPageViewModel)
    {
        await Scan(productPageViewModel);
    }

    private static async Task Disconnect(ProductPageViewModel model)
    {
        if (model.Device is not Devices.BB702A.BB702ABluetoothDevice device)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }

        model.SetConnectButtonText(Defaults.TextStatusDisconnecting);
        await PerformDisconnection(model, device);
    }

    private static bool GetIsBlueToothOn(ProductPageViewModel model)
    {
        // The scanner is created on first use, and removing each handler before adding it keeps
        // one subscription per handler.
        if (model.Scanner == null)
        {
            model.SetScanner(new Devices.BluetoothScanner());
            model.Scanner.DeviceDiscovered -= model.SubscriberNewDevice;
            model.Scanner.DeviceDiscovered += model.SubscriberNewDevice;
            model.Scanner.ScanTimeoutElapsed -= model.SubscriberScanTimedOut;
            model.Scanner.ScanTimeoutElapsed += model.SubscriberScanTimedOut;
        }

        // Only Android checks the adapter state; on every other platform this returns true.
        return !BasePageViewModel.GetIsRunningOnAndroid() || model.Scanner.BluetoothLE.IsOn;
    }

    private static bool GetIsConnectedDevicesAvailable(ProductPageViewModel model)
    {
        // Besides reporting whether the adapter has any connected devices, this sets the button
        // text to the scanning status, even when the answer is no.
        model.SetConnectButtonText(Defaults.TextStatusScanning);
        return model.Scanner.Adapter.ConnectedDevices.Any();
    }

    private static bool GetIsDeviceToReconnect(Devices.Interfaces.IBluetoothDevice? currentDevice)
    {
        // True only for a non-null device that is not connected; null yields false.
        return currentDevice is { IsConnected: false };
    }

    private static async Task<List<Devices.BB702A.BB702ABluetoothDevice>> GetDorsalixDevices(
        ProductPageViewModel model)
    {
        // Wraps each discovered device whose name equals the expected BB702A name. A null scanner,
        // adapter or discovered-device list shows an alert and yields an empty list.
        var expectedDeviceName = Devices.BB702A.BB702ABluetoothDevice.GetExpectedDeviceName();

        if (model.Scanner?.Adapter?.DiscoveredDevices == null)
        {
            await ShowScannerErrorAlert(model);
            return new List<Devices.BB702A.BB702ABluetoothDevice>();
        }

        return model.Scanner.Adapter.DiscoveredDevices
            .Where(device => device.Name == expectedDeviceName)
            .Select(device => new Devices.BB702A.BB702ABluetoothDevice(device))
            .ToList();
    }

    private static async Task HandleDisconnection(ProductPageViewModel model)
    {
        model.Device.DeviceDisconnected -= model.SubscriberDeviceDisconnected;
        model.Device.DeviceDisconnected += model.SubscriberDeviceDisconnected;
        await Disconnect(model);
    }

    private static async Task HandleNoAvailableDevices(ProductPageViewModel model)
    {
        model.SetConnectButtonText(Defaults.TextStatusRescan);
        await model.ShowErrorAlertAsync(
            "No Unregistered Devices. Make sure your device is powered on and that you have not already created a remote for your device.");
    }

    private static async Task HandleReconnection(ProductPageViewModel model, Devices.Interfaces.IBluetoothDevice? currentDevice)
    {
        if (currentDevice == null)
        {
            model.ShowErrorAlert("Error reconnection was handed a null device to reconnect to!");
            return;
        }

        // An already assigned model.Device is kept, and the collector's device is used only when
        // the page has none. Reconnect then requires that device to be a BB702ABluetoothDevice.
        if (model.Device == null)
        {
            model.SetBluetoothDevice(currentDevice);
        }

        model.Device.DeviceConnected -= model.SubscriberDeviceConnected;
        model.Device.DeviceConnected += model.SubscriberDeviceConnected;

        await Reconnect(model);
    }

    private static async Task PerformDeviceScanning(ProductPageViewModel model)
    {
        model.SetConnectButtonText(Defaults.TextStatusScanning);
        await model.Scanner.ScanSpecific(model.ExpectedDeviceName);
    }

    private static async Task PerformDisconnection(ProductPageViewModel model, Devices.BB702A.BB702ABluetoothDevice device)
    {
        // Music streaming from the device is turned off before the key sound and the disconnect,
        // while the link is still open.
        await InvokeCommand.DisableMusicIfStreamingFromDevice(model);

        await device.PlayKeySound();
        await device.Disconnect();

        Models.BB702A.BasePageViewModelCommands.InvokeCommand.ModifyGUIsPowerToOff(model);
        InvokeCommand.ModifyGUIsSetSwingSpeed(model, 0);

        // The button keeps its disconnecting text through this two-second delay before it switches
        // to the disconnected status.
        await Task.Delay(Defaults.SleepTwoSeconds);

        model.SetConnectButtonText(Defaults.TextStatusDisconnected);
        model.IsDeviceConnected = true;
    }

    private static async Task PerformReconnection(ProductPageViewModel model, Devices.BB702A.BB702ABluetoothDevice device)
    {
        await device.Reconnect();

        // Reconnect may leave the device disconnected. Only a live link plays the key sound,
        // refreshes the controls, stops device music streaming and shows connected; otherwise the
        // plain connect text is restored.
        if (device.IsConnected)
        {
            await device.PlayKeySound();

            await InvokeCommand.RefreshControlsAsync(model, true);
            await InvokeCommand.DisableMusicIfStreamingFromDevice(model);
            model.SetConnectButtonText(Defaults.TextStatusConnected);
        }
        else
            model.SetConnectButtonText(Defaults.TextStatusConnect);

        model.IsDeviceConnected = true;
    }

    private static async Task ProcessDeviceConnection(ProductPageViewModel model)
    {
        if (model.BluetoothCollector == null)
        {
            await model.ShowErrorAlertAsync("Error, APP did not pass Bluetooth collector to view");
            return;
        }

        var currentDevice = model.BluetoothCollector.GetCurrentBluetoothDevice();

        // Order matters. A known but disconnected device is reconnected before any scan; a page
        // without a ready device scans; a ready device whose button reads connected is
        // disconnected. Only otherwise is the adapter's connected-device list checked.
        if (GetIsDeviceToReconnect(currentDevice))
        {
            await HandleReconnection(model, currentDevice);
        }
        else if (ShouldScanForDevices(model))
        {
            await PerformDeviceScanning(model);
        }
        else if (ShouldDisconnect(model))
        {
            await HandleDisconnection(model);
        }
        else if (!GetIsConnectedDevicesAvailable(model))
        {
            await HandleNoAvailableDevices(model);
        }
    }

    private static async Task Reconnect(ProductPageViewModel model)
    {
        if (model.Device is not Devices.BB702A.BB702ABluetoothDevice device)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }

        await model.SetConnectButtonTextAsync(Defaults.TextStatusReconnecting);
        await PerformReconnection(model, device);
    }

    private static async Task Scan(ProductPageViewModel model)
    {
        if (!GetIsBlueToothOn(model))
        {
            await model.ShowErrorAlertAsync("Please enable Bluetooth on your device");
            return;
        }

        (await GetDorsalixDevices(model)).ForEach(device => device.Dispose());
        await ProcessDeviceConnection(model);
    }
    
    private static bool ShouldDisconnect(ProductPageViewModel model)
    {
        return Models.BB702A.BasePageViewModelCommands.InvokeCommand.GetIsDeviceReady(model) &&
               model.ConnectButtonText.Equals(Defaults.TextStatusConnected);
    }

    private static bool ShouldScanForDevices(ProductPageViewModel model)
    {
        return !Models.BB702A.BasePageViewModelCommands.InvokeCommand.GetIsDeviceReady(model);
    }

    
    private static async Task ShowScannerErrorAlert(ProductPageViewModel model)
    {
        // The alert names the first null link in the chain of scanner, adapter and discovered
        // devices.
        var errorMessage = model.Scanner == null
            ? "Invalid scanner when assigning dorsalix devices"
            : model.Scanner.Adapter == null
                ? "Invalid scanner, Adapter was null when assigning dorsalix devices"
                : "Invalid scanner, Adapter's Discovered Devices was null when assigning dorsalix devices";

        await model.ShowErrorAlertAsync(errorMessage);
    }
}
