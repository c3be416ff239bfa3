/*
 * Base for async commands driven by BLE device events. Subclasses receive the view model, sender
 * and DeviceEventArgs, and the nested Data class can bundle them.
 */
using MobileCommander.Maui.ViewModels.BB702A;
using Plugin.BLE.Abstractions.EventArgs;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public abstract class InvokeAsyncDeviceEventArgsCommand
{
    protected class Data
    {
        public ProductPageViewModel Model { get; set; } = null!;
        public object? Sender { get; set; }
        public DeviceEventArgs? Args { get; set; }
    }

    public abstract Task Execute(ProductPageViewModel productPageViewModel, 
        object sender, DeviceEventArgs args);
}
