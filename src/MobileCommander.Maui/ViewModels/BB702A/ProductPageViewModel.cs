/*
 * Holds the state of a MAUI product page and routes its events to command objects from
 * ProductPageViewModelCommands. The observable fields become bindable properties through the MVVM
 * toolkit. Each relay command and event subscriber builds a new command object per call and hands
 * it this view model, so the page logic runs there against these properties. The scanner is not
 * created here: SetScanner must be called before Scanner is read.
 */
using CommunityToolkit.Maui.Alerts;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.Maui.Graphics;

using MobileCommander.Devices;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Models.BB702A;
using ProductPageViewModelCommands = MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

using System;
using System.Diagnostics.CodeAnalysis;

namespace MobileCommander.Maui.ViewModels.BB702A;

public partial class ProductPageViewModel : BasePageViewModel
{
    /// <summary>
    /// The toolkit generates a public ConnectButtonText property with change notification from this
    /// field; both SetConnectButtonText methods write through it.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private string _connectButtonText = Defaults.TextStatusConnect;

    /// <summary>
    /// Normal mode starts enabled and sleep mode disabled, since the bool below defaults to false.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private bool _isNormalModeEnabled = true;

    [ObservableProperty]
    private bool _isSleepModeEnabled;

    /// <summary>
    /// Starting colors are black for normal-mode text and white for sleep-mode text.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private Color _normalModeTextColor = Colors.Black;

    [ObservableProperty]
    [NotNull]
    private string _productName = Defaults.TextDefaultProductName;

    [ObservableProperty]
    [NotNull]
    private Color _sleepModeTextColor = Colors.White;

    /// <summary>
    /// Slider display strings start at "0" and "Off", separate from the double slider values below,
    /// which start at 0.
    /// </summary>
    [ObservableProperty]
    [NotNull]
    private string _swingGearSliderDisplay = "0";

    [ObservableProperty]
    [NotNull]
    private string _swingTimerSelectedMinutesDisplay = "Off";

    [ObservableProperty]
    private double _swingGearSliderValue;

    [ObservableProperty]
    private double _swingTimerSliderValue;

    /// <summary>
    /// Null until SetScanner assigns it.
    /// </summary>
    private BluetoothScanner? _scanner;


    /// <summary>
    /// Passes the services straight to the base and leaves the scanner unset.
    /// </summary>
    public ProductPageViewModel(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
        : base(navigationService, dialogService, database)
    {
    }

    /// <summary>
    /// Before SetScanner this returns null despite the non-nullable type, because of the
    /// null-forgiving operator.
    /// </summary>
    public BluetoothScanner Scanner => _scanner!;

    public void SetConnectButtonText(string text)
        => ConnectButtonText = text;

    public async Task SetConnectButtonTextAsync(string text)
    {
        ConnectButtonText = text;

        // Holds the new text on screen for the Defaults.SleepTwoSeconds interval before the
        // awaiting caller continues.
        await Task.Delay(Defaults.SleepTwoSeconds);    // allow for display
    }

    public void SetScanner(BluetoothScanner scanner)
        => _scanner = scanner;

    /// <summary>
    /// The toolkit exposes each [RelayCommand] method as a generated command, such as
    /// AppearingCommand, for XAML binding.
    /// </summary>
    [RelayCommand]
    private async Task Appearing()
        => await new ProductPageViewModelCommands.InvokeAppearingAsyncCommand().ExecuteAsync(this);

    [RelayCommand]
    private async Task Disappearing()
        => await new ProductPageViewModelCommands.InvokeDisappearingAsyncCommand().ExecuteAsync(this);

    [RelayCommand]
    [SuppressMessage("Performance", "CA1822:memgers can be static", Justification = "Required by the MAUI framework.")]
    private async Task Connect()
        => await new ProductPageViewModelCommands.InvokeConnectAsyncCommand().ExecuteAsync(this);

    [RelayCommand]
    private async Task EnableNormalMode()
        => await new ProductPageViewModelCommands.InvokeNormalAsyncCommand().ExecuteAsync(this);

    [RelayCommand]
    private async Task EnableSleepMode()
        => await new ProductPageViewModelCommands.InvokeSleepAsyncCommand().ExecuteAsync(this);

    [RelayCommand]
    [SuppressMessage("Performance", "CA1822:memgers can be static", Justification = "Required by the MAUI framework.")]
    private async Task GoBack()
        => await ReturnToPreviousPage();

    /// <summary>
    /// GoToMusicPageCommand cannot run while IsDeviceConnected is false; the toolkit rechecks this
    /// only when the command's NotifyCanExecuteChanged is raised.
    /// </summary>
    [RelayCommand(CanExecute = nameof(IsDeviceConnected))]
    private async Task GoToMusicPage()
        => await new ProductPageViewModelCommands.InvokeGoToMusicPageAsyncCommand().ExecuteAsync(this);

    [RelayCommand]
    [SuppressMessage("Performance", "CA1822:memgers can be static", Justification = "Required by the MAUI framework.")]
    private async Task Scan()
        => await new ProductPageViewModelCommands.InvokeScanAsyncCommand().ExecuteAsync(this);

    /// <summary>
    /// Receives no value itself; the command gets it through this view model.
    /// </summary>
    [RelayCommand]
    private async Task SwingGearSliderValueChanged()
        => await new ProductPageViewModelCommands.InvokeSwingGearAsyncCommand().ExecuteAsync(this);

    [RelayCommand]
    private async Task SwingTimerSliderValueChanged()
        => await new ProductPageViewModelCommands.InvokeTimerAsyncCommand().ExecuteAsync(this);

    /// <summary>
    /// Runs synchronously through Execute, unlike the awaited page commands.
    /// </summary>
    public void SubscriberDeviceConnected()
        => new ProductPageViewModelCommands.InvokeDeviceConnectedNonAsyncCommand().Execute(this);

    public void SubscriberDeviceDisconnected()
        => new ProductPageViewModelCommands.InvokeDeviceDisconnectedNonAsyncCommand().Execute(this);

    /// <summary>
    /// Forwards the event's sender and args with this view model so the command can inspect the new
    /// device.
    /// </summary>
    public async Task SubscriberNewDevice(object? sender, DeviceEventArgs args)
        => await new ProductPageViewModelCommands.InvokeNewDeviceAsyncCommand().Execute(this, sender, args);

    /// <summary>
    /// Has the EventHandler signature, so it can be attached directly to a scan-timeout event.
    /// </summary>
    [SuppressMessage("Performance", "CA1822:memgers can be static", Justification = "Required by the EventHandler.")]
    public void SubscriberScanTimedOut(object? sender, EventArgs e)
        => new ProductPageViewModelCommands.InvokeNonAsyncScanTimeOutCommand().Execute(this, sender, e);

    /// <summary>
    /// Delegates to the static InvokeCommand helper, always passing true as its flag.
    /// </summary>
    public override async Task RefreshControlsAsync()
        => await ProductPageViewModelCommands.InvokeCommand.RefreshControlsAsync(this, true);

    /// <summary>
    /// Uses the same static helper as the refresh above.
    /// </summary>
    public override void SetToNormalAppearance()
        => ProductPageViewModelCommands.InvokeCommand.SetToNormalAppearance(this);
}
