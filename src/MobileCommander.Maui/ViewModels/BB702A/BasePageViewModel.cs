/*
 * Abstract base view model for pages that control a BB702A Bluetooth device. It holds the page's
 * device, its user product model, and cached status flags (on, swinging, playing music, operating
 * mode), along with the navigation, dialog and database services. UpdateBlueToothCollector checks
 * the device and product model and hands them to the collector from
 * BluetoothCollector.GetInstance(); if a check fails, it shows an alert and navigates back.
 * QueryAllBLESynchronizationStatus asks the device for its status and refreshes the cached flags
 * from the reply. Derived pages supply RefreshControlsAsync and SetToNormalAppearance.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Devices;
using MobileCommander.Devices.BB702A;
using MobileCommander.Devices.Interfaces;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.Models.BB702A;
using BasePageViewModelCommands = MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.ViewModels.BB702A;

public abstract partial class BasePageViewModel : ObservableObject
{
    /// <summary>
    /// The toolkit generates a public OperatingMode property from this field that raises change
    /// notifications, and SetOperatingMode assigns through that property so bound views update.
    /// </summary>
    [ObservableProperty] private OperatingMode _operatingMode = OperatingMode.Normal;

    protected BasePageViewModel(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        _database = database;
        _dialogService = dialogService;
        // The expected device name is fetched once here and kept for the lifetime of the view
        // model.
        _expectedDeviceName = BB702ABluetoothDevice.GetExpectedDeviceName();
        _navigationService = navigationService;
        BluetoothCollector = BluetoothCollector.GetInstance();
    }

     /// <summary>
     /// The getter always reads the live connection state of Device and reports false when no
     /// device is set.
     /// </summary>
     public bool IsDeviceConnected
     {
         get => Device?.IsConnected ?? false;
         // The assigned value is ignored. Any assignment re-reads Device and raises
         // PropertyChanged, so bindings query the getter again.
         set
         {
             try
             {
                 _isDeviceConnected = Device?.IsConnected ?? false;
             }
             finally
             {
                // This runs in finally, so the change notification is raised even if reading
                // Device throws.
                OnPropertyChanged(nameof(IsDeviceConnected));
             }
         }
     }

    public AudioPlaybackMode AudioPlaybackMode { get; set; } = AudioPlaybackMode.RandomPlay;

    /// <summary>
    /// IsPlayingMusic, IsOn and IsSwinging raise no change notification. They change only through
    /// their Set methods, which QueryAllBLESynchronizationStatus calls.
    /// </summary>
    public bool IsPlayingMusic => _isPlayingMusic;

    public BluetoothCollector BluetoothCollector { get; set; }

    public MobileCommanderDatabase Database => _database;

    public IBluetoothDevice Device => _bluetoothDevice;

    public IDialogService DialogService => _dialogService;

    public string ExpectedDeviceName => _expectedDeviceName;

    public bool IsOn => _isOn;

    public bool IsSwinging => _isSwinging;

    /// <summary>
    /// Both power button colours start with the power-off defaults.
    /// </summary>
    [ObservableProperty] private string _powerButtonColorDarkMode = Defaults.ColorPowerOffDarkMode;
    [ObservableProperty] private string _powerButtonColorLightMode = Defaults.ColorPowerOffLightMode;

    public INavigationService NavigationService => _navigationService;

    [ObservableProperty] private UserProductModel userProductModel;

    private readonly MobileCommanderDatabase _database;
    private readonly IDialogService _dialogService;
    private readonly string _expectedDeviceName;
    private readonly INavigationService _navigationService;

    private IBluetoothDevice _bluetoothDevice;
    private bool _isOn;
    private bool _isSwinging;
    private bool _isPlayingMusic;
    private bool _isDeviceConnected;

    public static bool GetIsRunningOnAndroid()
    {
        return DeviceInfo.Platform == DevicePlatform.Android;
    }

    public async Task ReturnToPreviousPage()
    {
        await _navigationService.PopAsync();
    }

    public void SetBluetoothDevice(IBluetoothDevice bluetoothDevice)
    {
        _bluetoothDevice = bluetoothDevice;
    }

    public void SetIsOn(bool isOn)
    {
        _isOn = isOn;
    }

    public void SetIsPlayingMusic(bool isPlayingMusic)
    {
        _isPlayingMusic = isPlayingMusic;
    }

    public void SetIsSwinging(bool isSwinging)
    {
        _isSwinging = isSwinging;
    }

    public void SetOperatingMode(OperatingMode operatingMode)
    {
        OperatingMode = operatingMode;
    }

    public void SetUserProductModel(UserProductModel userProductModel)
    {
        UserProductModel = userProductModel;
    }

    public void ShowErrorAlert(string message)
    {
        // The task is discarded, so this returns without waiting for the alert to close.
        // ShowErrorAlertAsync waits instead.
        _ = DialogService.ShowAlertAsync(message, "Error", "OK");
    }

    public async Task ShowErrorAlertAsync(string message)
    {
        await DialogService.ShowAlertAsync(message, "Error", "OK");
    }

    public async Task ShowInvalidDeviceAlert()
    {
        await ShowErrorAlertAsync("Invalid Device Passed To Connect Method");
    }

    /// <summary>
    ///     This is here to switch the commands to be on the appropriate device.
    /// </summary>
    /// <returns>Task</returns>
    public async Task UpdateBlueToothCollector(bool isCheckingNull = false)
    {
        // The type pattern also fails when Device is null, so a missing device takes this branch
        // as well.
        if (Device is not BB702ABluetoothDevice device)
        {
            await ShowInvalidDeviceAlert();
            await ReturnToPreviousPage();
            return;
        }

        if (BluetoothCollector == null!)
        {
            await ShowErrorAlertAsync("BluetoothCollector: was not passed to the view correctly");
            await ReturnToPreviousPage();
            return;
        }

        if (UserProductModel == null!)
        {
            await ShowErrorAlertAsync("Error User Model not assigned, when updating the bluetooth collector!");
            await ReturnToPreviousPage();
            return;
        }

        // With isCheckingNull set, the collector's model and device are filled in only where they
        // are currently null, so an existing selection is kept. Otherwise both are overwritten,
        // model first and then device.
        if (isCheckingNull)
        {
            var currentModel = BluetoothCollector.GetCurrentUserProductModel();
            if (currentModel == null!)
            {
                BluetoothCollector.ChangeSelectedProductModel(UserProductModel);
            }

            var currentBle = BluetoothCollector.GetCurrentBluetoothDevice();
            if (currentBle == null!)
            {
                BluetoothCollector.ChangeSelectedBluetoothDevice(device);
            }
        }
        else
        {
            BluetoothCollector.ChangeSelectedProductModel(UserProductModel);
            BluetoothCollector.ChangeSelectedBluetoothDevice(device);
        }
    }

    protected bool GetIsDeviceReady()
    {
        return Device != null && Device.IsConnected;
    }

    /// <summary>
    /// The device must be set and connected before any query is sent; otherwise an alert is shown
    /// and nothing changes.
    /// </summary>
    public async Task QueryAllBLESynchronizationStatus()
    {
        if (!GetIsDeviceReady())
        {
            await ShowErrorAlertAsync("Please connect to device first");
            return;
        }

        if (Device is not BB702ABluetoothDevice device)
        {
            await ShowInvalidDeviceAlert();
            return;
        }

        // Each query has its own try block, so a failure in the first still lets the second run.
        // Failures are only logged, and the flags below are then read from whatever status the
        // device holds.
        try
        {
            await device.QueryBLESynchronizationStatus();
        }
        catch (Exception e)
        {
            ErrorMessage.WriteDebugMessage(e, "QueryBLESynchronizationStatus", "QueryAllBLESynchronizationStatus()");
        }

        try
        {
            await device.QueryBluetoothMusicSynchronizationStatus();
        }
        catch (Exception e)
        {
            ErrorMessage.WriteDebugMessage(e, "QueryBluetoothMusicSynchronizationStatus", "QueryAllBLESynchronizationStatus()");
        }

        // Any swing gear status other than Off counts as swinging. Any main switch status other
        // than Off counts as on. Any playback state other than Stopped counts as playing.
        SetIsSwinging(device.BLESynchronizationStatus.SwingGearStatus != SwingGearStatus.Off);
        SetIsOn(device.BLESynchronizationStatus.MainSwitchStatus != MainSwitchStatus.Off);
        SetIsPlayingMusic(device.BluetoothMusicSynchronizationStatus.CurrentMusicPlaybackState != CurrentMusicPlaybackState.Stopped);
        SetOperatingMode(device.BLESynchronizationStatus.OperatingMode);
    }

    /// <summary>
    /// The toolkit generates TogglePowerCommand from this method, with CanExecute bound to
    /// IsDeviceConnected. The work is delegated to InvokeTogglePowerCommand, which receives this
    /// view model.
    /// </summary>
    [RelayCommand(CanExecute = nameof(IsDeviceConnected))]
    private async Task TogglePower() => await new BasePageViewModelCommands.InvokeTogglePowerCommand().ExecuteAsync(this);

    /// <summary>
    /// Derived pages implement these to redraw their controls from the cached state and to restore
    /// their default look.
    /// </summary>
    public abstract Task RefreshControlsAsync();
    public abstract void SetToNormalAppearance();
}
