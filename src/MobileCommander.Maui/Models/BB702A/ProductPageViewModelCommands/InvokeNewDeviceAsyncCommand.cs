/*
 * Handles a device-discovered event by deciding whether the found peripheral belongs to the page's
 * user product and, if so, binding it and connecting. Execute packs the view model, sender and
 * event args into a Data object for AddNewDevice, which branches on whether the product already
 * has a stored device GUID. A stored GUID accepts only the device whose Id matches it. An empty
 * GUID claims the device and saves its Id, unless another saved product already owns that Id. Both
 * accepting paths stop scanning, select the device in the collector and run
 * InvokeConnectAsyncCommand.
 */
using Plugin.BLE.Abstractions.EventArgs;

using MobileCommander.Maui.ViewModels.BB702A;

using Devices = MobileCommander.Devices;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public class InvokeNewDeviceAsyncCommand : InvokeAsyncDeviceEventArgsCommand
{
    /// <summary>
    /// Claims the discovered device for a product that has no device yet. An existing model.Device
    /// is kept, and a new one is built from args.Device only when none is set; the Id of whichever
    /// device results is the one stored.
    /// </summary>
    private static async Task ProcessDeviceWithEmptyGuid(Data data)
    {
        if (data.Model == null) { return; }

        var model = data.Model;
        var args = data.Args;

        if (model.BluetoothCollector == null)
        {
            await model.ShowErrorAlertAsync("Bluetooth collector has not been assigned!");
            return;
        }
        if (model.UserProductModel == null)
        {
            await model.ShowErrorAlertAsync("Attempting to add a device with an unassigned product model!");
            return;
        }

        if (model.Device == null)
        {
            model.SetBluetoothDevice(new Devices.BB702A.BB702ABluetoothDevice(args.Device));
        }

        // Removing the handler before adding it leaves a single subscription, even when this runs
        // more than once for the same device.
        model.Device.DeviceConnected -= model.SubscriberDeviceConnected;
        model.Device.DeviceConnected += model.SubscriberDeviceConnected;

        model.UserProductModel.ProductGuid = model.Device.Id;

        // The GUID is saved before scanning stops and the connect command runs, so the binding is
        // stored even if connecting does not succeed.
        await model.Database.SaveAsync<UserProductModel>(model.UserProductModel);

        await model.Scanner.StopScan();
        model.BluetoothCollector.ChangeSelectedBluetoothDevice(model.Device);

        await new InvokeConnectAsyncCommand().ExecuteAsync(model);
    }

    private static async Task ProcessDeviceWithNonEmptyGuid(Data data)
    {
        if (data.Model == null) { return; }

        var model = data.Model;
        var args = data.Args;


        if (model.BluetoothCollector == null)
        {
            await model.ShowErrorAlertAsync("Bluetooth collector has not been assigned!");
            return;
        }

        if (model.UserProductModel == null)
        {
            await model.ShowErrorAlertAsync("Attempting to add a device with an unassigned product model!");
            return;
        }

        // A discovered device whose Id differs from the stored GUID is ignored, and scanning is
        // not stopped.
        if (args.Device.Id == model.UserProductModel.ProductGuid)
        {
            if (model.Device == null)
            {
                model.SetBluetoothDevice(new Devices.BB702A.BB702ABluetoothDevice(args.Device));
            }

            // The connected handler is re-subscribed only on a device that is not yet connected.
            if (model.Device.IsConnected == false)
            {
                model.Device.DeviceConnected -= model.SubscriberDeviceConnected;
                model.Device.DeviceConnected += model.SubscriberDeviceConnected;
            }

            await model.Scanner.StopScan();
            model.BluetoothCollector.ChangeSelectedBluetoothDevice(model.Device);

            await new InvokeConnectAsyncCommand().ExecuteAsync(model);
        }
    }

    private static async Task AddNewDevice(Data data)
    {
        if (data.Model == null) { return; }

        ProductPageViewModel model = data.Model;
        DeviceEventArgs args = data.Args;

        if (model.UserProductModel == null)
        {
            await model.ShowErrorAlertAsync("Attempting to add a device with an unassigned product model!");
            return;
        }

        if (model.UserProductModel.ProductGuid != Guid.Empty)
        {
            await ProcessDeviceWithNonEmptyGuid(data);
        }

        else if (model.UserProductModel.ProductGuid == Guid.Empty)
        {
            // Looks for a saved product already bound to this device Id. If one exists, the device
            // is left unclaimed and no alert is shown.
            var productModel =
                model.Database.Get<UserProductModel>().Where(x => x.ProductGuid == args.Device.Id).FirstOrDefault();

            if (productModel == null)
            {
                await ProcessDeviceWithEmptyGuid(data);
            }
        }
    }

    public override async Task Execute(ProductPageViewModel productPageViewModel, object sender,
        DeviceEventArgs args)
    {
        await AddNewDevice(new Data()
        {
            Model = productPageViewModel,
            Sender = sender,
            Args = args,
        });
    }
}
