/*
 * Puts the rocker into normal operating mode from the product page. It requires a ready BB702A
 * device and, after refreshing the synchronization status, a powered-on swing; each failed check
 * shows an alert and stops. The page is reset first: gear and timer sliders go to zero, speed and
 * timer are set to 0 and swinging is cleared. Only then are Normal mode and a key sound sent to
 * the device.
 */
using Devices = MobileCommander.Devices;

using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeNormalAsyncCommand : InvokeAsyncCommand
{
    private static async Task IssueCommandNormal(ProductPageViewModel model)
    {
        if (!Models.BB702A.BasePageViewModelCommands.InvokeCommand.GetIsDeviceReady(model))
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
            await model.ShowErrorAlertAsync("Swing Must be powered on to be placed in normal mode.");
            return;
        }

        model.SwingGearSliderValue = 0;
        model.SwingTimerSliderValue = 0;

        InvokeCommand.SetToNormalAppearance(model);
        await InvokeCommand.SetSwingSpeedTo(model, 0);
        await InvokeCommand.SetSwingTimerTo(model, 0);
        model.SetIsSwinging(false);

        await device.ConfigureRockingChairOperatingMode(Devices.BB702A.OperatingMode.Normal);
        await device.PlayKeySound();
    }

    public override async Task ExecuteAsync(ProductPageViewModel productPageViewModel)
    {
        await IssueCommandNormal(productPageViewModel);
    }
}
