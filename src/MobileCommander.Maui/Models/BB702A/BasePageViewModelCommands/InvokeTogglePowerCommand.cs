/*
 * Toggles a BB702A's main switch from a page view model. It stops with an alert if the device is
 * not ready or is not a BB702ABluetoothDevice. Otherwise it refreshes synchronization status and
 * controls so the switch reading is current, then flips the switch. It resets the rocking chair to
 * normal operating mode in both directions.
 */
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.ViewModels.BB702A;
using MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands;

namespace MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands;

public class InvokeTogglePowerCommand : InvokeAsyncCommand
{
    public override async Task ExecuteAsync(BasePageViewModel model)
    {
        await TogglePower(model);
    }

    private static async Task TogglePower(BasePageViewModel model)
    {
        if(!InvokeCommand.GetIsDeviceReady(model))
        {
            await model.ShowErrorAlertAsync("Please connect to device first");
            return;
        }

        if (model.Device is not BB702ABluetoothDevice device)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }

        await model.QueryAllBLESynchronizationStatus();
        await model.RefreshControlsAsync();
        model.SetToNormalAppearance();

        // The GUI is changed to the new power state before the device commands are sent. When
        // turning on from a MusicPageViewModel, local mode is also invoked afterwards.
        if (device.BLESynchronizationStatus.MainSwitchStatus == MainSwitchStatus.Off)
        {
            InvokeCommand.ModifyGUIsPowerToOn(model);

            await device.ConfigureMainSwitch(MainSwitchStatus.On);

            await device.ConfigureRockingChairOperatingMode(OperatingMode.Normal);

            if (model is MusicPageViewModel vm)
            {
                await new InvokeLocalModeAsyncCommand().ExecuteAsync(vm);
            }
        }
        else
        {
            InvokeCommand.ModifyGUIsPowerToOff(model);
            await device.ConfigureMainSwitch(MainSwitchStatus.Off);
            await device.ConfigureRockingChairOperatingMode(OperatingMode.Normal);
        }
    }
}
