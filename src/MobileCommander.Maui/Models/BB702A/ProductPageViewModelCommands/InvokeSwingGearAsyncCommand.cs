/*
 * Applies the gear slider's value to the rocker as its swing gear. Validation requires a ready
 * BB702A device and, after a status refresh, a main switch that is not Off. If the device is not
 * ready or is off, the slider is reset to 0 before the alert is shown. An accepted value is cut to
 * a whole number, displayed, and sent after Normal mode is forced. The page marks swinging
 * whenever the gear is above zero.
 */
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeSwingGearAsyncCommand : InvokeAsyncCommand
{
    private static async Task SwingGear(ProductPageViewModel model)
    {
        if (!await ValidateDeviceAndState(model))
        {
            return;
        }

        // Repeats the type check to bind the typed device that UpdateSwingGear needs.
        if (model.Device is not Devices.BB702A.BB702ABluetoothDevice device)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }
        await UpdateSwingGear(device, model);
    }
    private static async Task<bool> ValidateDeviceAndState(ProductPageViewModel model)
    {
        if (!Models.BB702A.BasePageViewModelCommands.InvokeCommand.GetIsDeviceReady(model))
        {
            model.SwingGearSliderValue = 0;
            await model.ShowErrorAlertAsync("Please connect to device first");
            return false;
        }

        if (model.Device is not Devices.BB702A.BB702ABluetoothDevice device)
        {
            await model.ShowInvalidDeviceAlert();
            return false;
        }

        await model.QueryAllBLESynchronizationStatus();

        // The main switch is read from the status that was just queried, not from the page's IsOn
        // flag.
        if (device.BLESynchronizationStatus.MainSwitchStatus == MainSwitchStatus.Off)
        {
            model.SwingGearSliderValue = 0;
            model.SwingGearSliderDisplay = model.SwingGearSliderValue.ToString();
            await model.ShowErrorAlertAsync("Please turn the device on first!");
            return false;
        }

        return true;
    }
    private static async Task UpdateSwingGear(Devices.BB702A.BB702ABluetoothDevice device, ProductPageViewModel model)
    {
        // The cast drops any fraction, so a slider at 2.7 sends gear 2; that whole value is then
        // cast to a byte.
        model.SwingGearSliderValue = (int)model.SwingGearSliderValue;
        model.SwingGearSliderDisplay = model.SwingGearSliderValue.ToString();
        
        InvokeCommand.SetToNormalAppearance(model);

        await device.ConfigureRockingChairOperatingMode(Devices.BB702A.OperatingMode.Normal);
        await device.ConfigureSwingGear((byte)model.SwingGearSliderValue);

        model.SetIsSwinging(model.SwingGearSliderValue > 0);
    }

    public override async Task ExecuteAsync(ProductPageViewModel productPageViewModel)
    {
        await SwingGear(productPageViewModel);
    }
}
