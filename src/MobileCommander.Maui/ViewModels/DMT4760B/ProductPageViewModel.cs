/*
 * Backs the thermometer page. Appearing takes the collector's current product when Shell passed
 * none. RecordTemperature scans for the device by its expected name, connects, reads one
 * temperature, disconnects and saves the reading under the product's id. If Bluetooth is off, no
 * device is found or the reading is zero, the command shows an alert and stops before anything is
 * saved. The RelayCommand attributes generate AppearingCommand, RecordTemperatureCommand and
 * GoBackCommand for the page to bind.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Devices;
using MobileCommander.Devices.DMT4760B;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.Models.DMT4760B;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.ViewModels.DMT4760B;

/// <summary>
/// The thermometer's record temperature page: reads the DMT-4760B in Fahrenheit and saves each reading.
/// </summary>
[QueryProperty(nameof(UserProductModel), nameof(UserProductModel))]
public partial class ProductPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly IDialogService _dialogService;
    private readonly MobileCommanderDatabase _database;

    [ObservableProperty]
    private string _productName = "Thermometer";

    [ObservableProperty]
    private string _lastReadingText = "--.-- °F";

    /// <summary>
    /// Shell fills this through the QueryProperty attribute, from the navigation parameter of the
    /// same name.
    /// </summary>
    public UserProductModel? UserProductModel { get; set; }

    public ProductPageViewModel(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        _dialogService = dialogService;
        _database = database;
    }

    [RelayCommand]
    private void Appearing()
    {
        // The bottom navigation comes back here without parameters: the selected product is the collector's
        UserProductModel ??= BluetoothCollector.GetInstance().GetCurrentUserProductModel();
        // When no product is known, the name keeps its default, "Thermometer".
        ProductName = UserProductModel?.Name ?? ProductName;
    }

    [RelayCommand]
    private async Task RecordTemperature()
    {
        var expectedDeviceName = DMT4760BBluetoothDevice.GetExpectedDeviceName();
        var scanner = new BluetoothScanner();
        if (!scanner.BluetoothLE.IsOn)
        {
            await _dialogService.ShowAlertAsync("Please enable Bluetooth on your device", "Error", "OK");
            return;
        }
        // Scanning stops as soon as any device is reported.
        scanner.DeviceDiscovered += async (sender, args) => await scanner.StopScan();
        await scanner.ScanSpecific(expectedDeviceName);

        var found = scanner.GetDevice(expectedDeviceName);
        if (found?.InnerDevice == null)
        {
            await _dialogService.ShowAlertAsync("No thermometer found. Make sure your thermometer is on and nearby.", "Error", "OK");
            return;
        }

        var device = new DMT4760BBluetoothDevice(found.InnerDevice);
        await device.Connect();
        float temperature;
        try
        {
            temperature = await device.GetTemperatureReading(true);
        }
        finally
        {
            // Because this runs in finally, the device is disconnected and disposed even when the
            // reading throws.
            await device.Disconnect();
            device.Dispose();
        }

        // Zero is treated as no reading and is never saved.
        if (temperature == 0)
        {
            await _dialogService.ShowAlertAsync("The thermometer gave no reading. Please take your temperature again.", "Error", "OK");
            return;
        }

        // ThermometerId falls back to 0 when no product model is known.
        await _database.SaveAsync(new TemperatureReading
        {
            ThermometerId = UserProductModel?.Id ?? 0,
            TemperatureValue = temperature,
            Timestamp = DateTime.Now
        });
        // F2 keeps two decimals, so a reading of 98.6 shows as "98.60 °F".
        LastReadingText = $"{temperature:F2} °F";
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }
}
