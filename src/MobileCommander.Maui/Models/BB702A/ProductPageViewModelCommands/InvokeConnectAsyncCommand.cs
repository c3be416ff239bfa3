/*
 * Connects the page's device and brings the page up to date. The connect button shows a connecting
 * state and the Bluetooth adapter state is checked. Then the device is connected, a key sound is
 * played, the controls are refreshed from a fresh status query, and phone audio streaming is
 * turned off. Any exception from these steps is caught in Connect, which resets the button and
 * shows the exception message.
 */
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.ViewModels.BB702A;
using static MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands.InvokeCommand;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeConnectAsyncCommand : InvokeAsyncCommand
{
    public override async Task ExecuteAsync(ProductPageViewModel productPageViewModel)
    {
        await Connect(productPageViewModel);
    }

    private static async Task Connect(ProductPageViewModel model)
    {
        if (model.Device is null)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }
        
        try
        {
            await ConnectToDevice(model);
        }
        catch (Exception ex)
        {
            model.SetConnectButtonText(Defaults.TextStatusConnect);
            await model.ShowErrorAlertAsync(ex.Message);
        }
    }

    private static async Task ConnectToDevice(ProductPageViewModel model)
    {
        model.SetConnectButtonText(Defaults.TextStatusConnecting);
        
        if (model.Device is not BB702ABluetoothDevice device)
        {
            model.SetConnectButtonText(Defaults.TextStatusConnect);
            await model.ShowInvalidDeviceAlert();
            return;
        }

        // When the adapter is off, the steps stop here and the button goes back to its connect
        // text.
        if (device.BluetoothLE.State == Plugin.BLE.Abstractions.Contracts.BluetoothState.Off)
        {
            model.SetConnectButtonText(Defaults.TextStatusConnect);
            await model.ShowErrorAlertAsync("Please enable Bluetooth on your device");
            return;
        }

        // Controls refresh only after Connect completes, and IsDeviceConnected is set only after
        // the refresh, so an exception from any earlier step leaves the flag unchanged.
        await device.Connect();
        await device.PlayKeySound();
	    await InvokeCommand.RefreshControlsAsync(model, 
		    isCallingQueryBLESynchronizationStatus: true);
        model.IsDeviceConnected = true;
        await InvokeCommand.DisableMusicIfStreamingFromDevice(model);
    }
}
