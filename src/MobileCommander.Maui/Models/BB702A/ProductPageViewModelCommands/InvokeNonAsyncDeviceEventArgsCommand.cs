/*
 * Synchronous counterpart of the DeviceEventArgs base. It takes plain EventArgs, so any event can
 * drive it, and the nested Data class bundles the view model, sender and args.
 */
using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public abstract class InvokeNonAsyncDeviceEventArgsCommand
{
    protected class Data
    {
        public ProductPageViewModel Model { get; set; } = null!;
        public object? Sender { get; set; }
        public EventArgs? Args { get; set; }
    }

    public abstract void Execute(ProductPageViewModel productPageViewModel, object sender, EventArgs e);
}
