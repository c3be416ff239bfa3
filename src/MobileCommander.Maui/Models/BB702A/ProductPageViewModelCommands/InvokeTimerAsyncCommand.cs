/*
 * Sets the rocker's timer from the timer slider. SetDeviceTimer applies the normal appearance and
 * checks device readiness, device type, power, and that swinging or music is active. It then maps
 * the slider position to minutes, forces Normal mode, sends the timing and refreshes the controls.
 * When the device is not ready, is off, or is idle, the slider is reset to 0 and, for the last
 * two, its label is updated. An unrecognised device also returns to the previous page.
 */
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeTimerAsyncCommand : InvokeAsyncCommand
{
    public override async Task ExecuteAsync(ProductPageViewModel productPageViewModel)
    {
        await SetDeviceTimer(productPageViewModel);
    }

    private static async Task ConfigureDeviceTiming(ProductPageViewModel model)
    {
        if (model.Device is not Devices.BB702A.BB702ABluetoothDevice device)
        {
            await model.ShowErrorAlertAsync("Unable to cast the device to the right bluetooth device");
            return;
        }

        // Slider positions map to minutes: 0 to 0, 1 to 8, 2 to 15, and any other value, including
        // 3, to 30. For example, position 2 sends 15.
        var timingTime = TruncateSwingSliderValueToInt(model) switch
        {
            0 => (ushort)0,
            1 => (ushort)8,
            2 => (ushort)15,
            _ => (ushort)30
        };

        await device.ConfigureRockingChairOperatingMode(Devices.BB702A.OperatingMode.Normal);
        await device.ConfigureTimingTime(timingTime);
    }

    private static async Task SetDeviceTimer(ProductPageViewModel model)
    {
        InvokeCommand.SetToNormalAppearance(model);
        // The slider value is captured after the appearance change and written back once
        // validation passes, so the device is configured with that captured value.
        var tempSwingTimerSliderValue = model.SwingTimerSliderValue;

        if (!await ValidateDeviceAndStateForSwingTimer(model))
        {
            return;
        }

        model.SwingTimerSliderValue = tempSwingTimerSliderValue;
        await ConfigureDeviceTiming(model);

        await InvokeCommand.RefreshControlsAsync(model, true);
    }

    /// <summary>
    /// Labels follow the same positions as the minute mapping; a value outside 0 to 3 leaves the
    /// label unchanged.
    /// </summary>
    private static void SetTimerDisplay(ProductPageViewModel model, int timerValue)
    {
        switch (timerValue)
        {
            case 0:
                model.SwingTimerSelectedMinutesDisplay = "Off";
                break;
            case 1:
                model.SwingTimerSelectedMinutesDisplay = "8m";
                break;
            case 2:
                model.SwingTimerSelectedMinutesDisplay = "15m";
                break;
            case 3:
                model.SwingTimerSelectedMinutesDisplay = "30m";
                break;
        }
    }

    private static int TruncateSwingSliderValueToInt(ProductPageViewModel model)
    {
        // Also writes the converted whole number back to the slider, so the slider matches the
        // position that was sent.
        int sliderInteger = Convert.ToInt32(model.SwingTimerSliderValue);
        model.SwingTimerSliderValue = Convert.ToInt32(model.SwingTimerSliderValue);
        return sliderInteger;
    }

    private static async Task<bool> ValidateDeviceAndStateForSwingTimer(ProductPageViewModel model)
    {
        if (Models.BB702A.BasePageViewModelCommands.InvokeCommand.GetIsDeviceReady(model) == false)
        {
            model.SwingTimerSliderValue = 0;
            await model.ShowErrorAlertAsync("Please connect to device first");
            return false;
        }

        if (model.Device is not Devices.BB702A.BB702ABluetoothDevice)
        {
            await model.ShowInvalidDeviceAlert();
            await model.ReturnToPreviousPage();
            return false;
        }

        if (model.IsOn == false)
        {
            model.SwingTimerSliderValue = 0;
            SetTimerDisplay(model, (int)model.SwingTimerSliderValue);
            await model.ShowErrorAlertAsync("Please turn the device on first!");
            return false;
        }

        // The timer is refused when neither swinging nor music playback is active.
        if (model is { IsSwinging: false, IsPlayingMusic: false })
        {
            model.SwingTimerSliderValue = 0;
            SetTimerDisplay(model, (int)model.SwingTimerSliderValue);
            await model.ShowErrorAlertAsync("Timer cannot be set unless swinging or music has been enabled");
            return false;
        }

        return true;
    }
}
