/*
 * Switches the rocker into sleep mode from the product page. The checks run in order: device
 * ready, BB702A device type, then, after a status refresh, power on and not already in sleep. Each
 * failure shows an alert and stops. On success the page takes the sleep appearance, speed and
 * timer are set to their sleep defaults, and swinging is marked on before the Sleep mode command
 * and key sound go to the device.
 */
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeSleepAsyncCommand : InvokeAsyncCommand
{
    public override async Task ExecuteAsync(ProductPageViewModel productPageViewModel)
    {
        await SetToSleepMode(productPageViewModel);
    }

    private static bool GetIsSleepModeAvailable(ProductPageViewModel model)
    {
        // Sleep counts as available whenever the current operating mode is anything other than
        // Sleep.
        return model.OperatingMode != Devices.BB702A.OperatingMode.Sleep;
    }

    private static async Task SetToSleepMode(ProductPageViewModel model)
    {
        if (Models.BB702A.BasePageViewModelCommands.InvokeCommand.GetIsDeviceReady(model) == false)
        {
            await model.ShowErrorAlertAsync("Please connect to device first");
            return;
        }

        if (model.Device is not Devices.BB702A.BB702ABluetoothDevice device)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }

        await model.QueryAllBLESynchronizationStatus();

        if (model.IsOn == false)
        {
            await model.ShowErrorAlertAsync("Swing Must be powered on to be placed in sleep mode.");
            return;
        }

        if (!GetIsSleepModeAvailable(model))
        {
            await model.ShowErrorAlertAsync("Sleep mode is currently unavailable at this time!");
            return;
        }

        InvokeCommand.SetToSleepAppearance(model);
        await InvokeCommand.SetSwingSpeedTo(model, Defaults.DefaultSleepSwingSpeed);
        await InvokeCommand.SetSwingTimerTo(model, Defaults.DefaultSleepTimer);
        model.SetIsSwinging(true);

        await device.ConfigureRockingChairOperatingMode(Devices.BB702A.OperatingMode.Sleep);
        await device.PlayKeySound();
    }
}
