/*
 * Prepares the product page when it appears. It resolves the Bluetooth device and user product
 * model through base-class helpers and sets the page title. When a device is present, it connects
 * if needed, refreshes music and BLE status, and then copies the device's current settings into
 * the view model. Control runs ExecuteAsync, then SetAppearing, then UpdateGuiToCurrentSettings,
 * then SetAppearance, and each step reads model.Device, so a device that is not a BB702A stops the
 * chain with an alert.
 */
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.ViewModels.BB702A;
using static MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands.InvokeCommand;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeAppearingAsyncCommand : InvokeAsyncCommand
{
    public override async Task ExecuteAsync(ProductPageViewModel productPageViewModel)
    {
        await SetAppearing(productPageViewModel);
    }

    /// <summary>
    /// Reads the operating mode already held in BLESynchronizationStatus without querying, so it
    /// depends on the query made in UpdateGuiToCurrentSettings.
    /// </summary>
    private static async Task SetAppearance(ProductPageViewModel model)
    {
        if (model.Device is not BB702ABluetoothDevice device)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }

        if (device.BLESynchronizationStatus.OperatingMode == OperatingMode.Normal)
        {
            InvokeCommand.SetToNormalAppearance(model);
        }
        else
        {
            InvokeCommand.SetToSleepAppearance(model);
        }
    }

    private static async Task SetAppearing(ProductPageViewModel model)
    {
        await InvokeCommand.SetBluetoothDevice(model);
        await InvokeCommand.SetUserProductModel(model);
        // Runs before the device check so the title is set even when no device is present.
        SetProductName(model);
        
        // With no device the page keeps only its title, and no alert is shown.
        if (model.Device is not null)
        {
            if (model.Device is not BB702ABluetoothDevice device)
            {
                await model.ShowInvalidDeviceAlert();
                return;
            }

            // A failed connect is caught inside InvokeConnectAsyncCommand, so execution still
            // continues to the status updates below.
            if (!device.IsConnected)
            {
                await new InvokeConnectAsyncCommand().ExecuteAsync(model);
            }

            await InvokeCommand.UpdateMusicSynchronizationStatus(model, true, true);
            await UpdateGuiToCurrentSettings(model);
        }
    }

    private static void SetProductName(ProductPageViewModel model)
    {
        // Example: a saved name "Living Room" becomes "Living Room Remote". A null model or an
        // empty or whitespace name falls back to the default text.
        model.ProductName = model.UserProductModel is null || string.IsNullOrWhiteSpace(model.UserProductModel.Name)
            ? Defaults.TextDefaultProductName
            : $"{model.UserProductModel.Name} Remote";
    }

    private static void SetStyleTimerSlider(ProductPageViewModel model, ushort timingTime)
    {
        // Maps minutes to slider stops: 8 gives 1, 15 gives 2, 30 gives 3, and anything else gives
        // 0. The label always shows the raw minutes, so 20 gives stop 0 and "20m".
        model.SwingTimerSliderValue = timingTime switch
        {
            8 => 1,
            15 => 2,
            30 => 3,
            _ => 0
        };

        model.SwingTimerSelectedMinutesDisplay = timingTime.ToString() + "m";
    }

    private static async Task UpdateGuiToCurrentSettings(ProductPageViewModel model)
    {
        var device = model.Device as BB702ABluetoothDevice;
        if (device == null)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }

        // Queries first so that TimingTime, the refresh and SetAppearance all read the same fresh
        // status. The later SetStyleTimerSlider call then replaces the timer slider and label set
        // by the refresh.
        await model.QueryAllBLESynchronizationStatus();
        ushort timingTime = device.BLESynchronizationStatus.TimingTime;
        UpdatePageToShowDeviceConnected(model);
        await InvokeCommand.RefreshControlsAsync(model);
        SetStyleTimerSlider(model, timingTime);
        await SetAppearance(model);
    }

    private static void UpdatePageToShowDeviceConnected(ProductPageViewModel model)
    {
        // CanExecute notifications are posted to the UI thread, while the button text is set at
        // once on the calling thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            model.TogglePowerCommand.NotifyCanExecuteChanged();
            model.GoToMusicPageCommand.NotifyCanExecuteChanged();
        });

        model.SetConnectButtonText(Defaults.TextStatusConnected);
    }
}
