using System;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Alerts;
#if ANDROID
using Google.Android.Material.ImageView;
#endif
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using MobileCommander.Maui.AppPermissions;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using ShopifySharp;

namespace MobileCommander.Maui;

public partial class MainPage : ContentPage
{
	public MainPage(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database, BluetoothCollector bluetoothCollector)
	{
		InitializeComponent();

        BindingContext = new MainPageViewModel(navigationService, dialogService, database, bluetoothCollector);
	}

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        var bluetoothPermissionsAccepted = await RequestBluetooth();

        if (!bluetoothPermissionsAccepted)
        {
            await Toast.Make("Not all permissions were accepted. Application will close.").Show();

            Application.Current?.Quit();
        }
    }

    private async Task<bool> RequestBluetooth()
    {
        PermissionStatus locationStatus = PermissionStatus.Unknown;
        PermissionStatus bleStatus = PermissionStatus.Unknown;

        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            // Scanning for BLE devices isn't location-based on iOS, so the app we only need access to BLE permissions.
            return true;
        }

        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            if (Permissions.ShouldShowRationale<Permissions.LocationWhenInUse>())
            {
                // Prompt the user with additional information as to why the permission is needed
                await Shell.Current.DisplayAlert("Needs permissions", "We need location permissions to scan for Bluetooth devices", "OK");
            }

            locationStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
        }

        bleStatus = await Permissions.CheckStatusAsync<BluetoothPermissions>();

        if (bleStatus != PermissionStatus.Granted)
        {
            bleStatus = await Permissions.RequestAsync<BluetoothPermissions>();
        }

        if (locationStatus == PermissionStatus.Granted && bleStatus == PermissionStatus.Granted)
        {
            return true;
        }

        // Without permissions, show an alert that says we can't scan/connect to BLE devices
        await Shell.Current.DisplayAlert("Permissions required", "Location permission is required for Bluetooth scanning. We do not store or use your location at all.", "OK");

        return false;
    }

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();

        // Set content descriptions of buttons dynamically as some content can be translated within the app.
        SetImageButtonContentDescription(nameof(appSettingsNavigationButton), "Go to the App Settings page");
        SetImageButtonContentDescription(nameof(addProductNavigationButton), "Add a new product");
    }

    private void SetImageButtonContentDescription(string buttonName, string contentDescription) 
    {
        if (FindByName(buttonName) is ImageButton button)
        {
#if ANDROID
            if (button.Handler?.PlatformView is ShapeableImageView imageView)
            {
                imageView.ContentDescription = contentDescription;
            }
#endif
        }
    }
}
