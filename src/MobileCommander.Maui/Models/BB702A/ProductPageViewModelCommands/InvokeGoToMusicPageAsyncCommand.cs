/*
 * Checks the product page's state and then opens the music page. If the user product model is
 * missing, or the device is not a BB702ABluetoothDevice, an alert is shown and the app returns to
 * the previous page. Otherwise the synchronization status is queried and the controls are
 * refreshed before navigating.
 */
using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeGoToMusicPageAsyncCommand : InvokeAsyncCommand
{
    private static async Task AdvanceToMusicPage(ProductPageViewModel model)
    {
        if (model.UserProductModel == null)
        {
            await model.ShowErrorAlertAsync("Error User Model not assigned, when updating the bluetooth collector!");
            await model.ReturnToPreviousPage();
            return;
        }

        if (model.Device is not Devices.BB702A.BB702ABluetoothDevice)
        {
            await model.ShowInvalidDeviceAlert();
            await model.ReturnToPreviousPage();
            return;
        }

        await model.QueryAllBLESynchronizationStatus();
        await InvokeCommand.RefreshControlsAsync(model, false);

        // The collector is passed as a navigation parameter under the key "BluetoothCollector".
        await model.NavigationService.NavigateToAsync("//Main/BB702A/MusicPage",
            new Dictionary<string, object>
                { { "BluetoothCollector", model.BluetoothCollector } });
    }

    public override async Task ExecuteAsync(ProductPageViewModel productPageViewModel)
    {
        await AdvanceToMusicPage(productPageViewModel);
    }
}
