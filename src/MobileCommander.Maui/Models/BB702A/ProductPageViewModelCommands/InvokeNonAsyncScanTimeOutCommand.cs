/*
 * Reacts synchronously to the scanner's timeout event. It shows an alert saying no devices were
 * found and how to recover, then sets the connect button text to the rescan status.
 */
using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeNonAsyncScanTimeOutCommand : InvokeNonAsyncDeviceEventArgsCommand
{
    private static void SetStatusToRescan(Data data)
    {
        // A null view model makes the handler do nothing.
        if (data.Model == null) { return; }
        
        var model = data.Model;
        
        model.ShowErrorAlert(
            "No Devices Found.\n\nThe connection may be hung or cached. Please disable and re-enable Bluetooth on your device. Make sure your device is powered on and that you have not already created a remote for your device.");
        model.SetConnectButtonText(Defaults.TextStatusRescan);
    }

    public override void Execute(ProductPageViewModel productPageViewModel, object sender, EventArgs e)
    {
        SetStatusToRescan(new Data()
        {
            Model = productPageViewModel,
            Sender = sender,
            Args = e
        });
    }
}
