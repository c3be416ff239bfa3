/*
 * Handles a device-disconnected notification. The power and music commands re-check CanExecute on
 * the UI thread and the button shows the disconnecting text; IsDeviceConnected is left unchanged
 * here.
 */
using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeDeviceDisconnectedNonAsyncCommand : InvokeNonAsyncCommand
{
    private static void StartThreadToNotifyGUI(ProductPageViewModel model)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            model.TogglePowerCommand.NotifyCanExecuteChanged();
            model.GoToMusicPageCommand.NotifyCanExecuteChanged();
        });

        model.SetConnectButtonText(Defaults.TextStatusDisconnecting);
    }

    public override void Execute(ProductPageViewModel productPageViewModel)
    {
        StartThreadToNotifyGUI(productPageViewModel);
    }
}
