/*
 * Backs the app settings page: it shows the app version and a notifications switch, and offers
 * commands that either move to other in-app pages through the navigation service or open external
 * web pages in the system browser. The notifications switch is the only setting it changes. When
 * the switch is turned on, it asks the platform for notification permission if needed. It then
 * saves the switch's final state to the settings service and mirrors it into the bound property.
 * The [RelayCommand] methods become commands named after them, so the page binds to those
 * generated commands.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Services.Navigation;
using MobileCommander.Services.Settings;
using Plugin.LocalNotification;

namespace MobileCommander.Maui.ViewModels;

public partial class AppSettingsPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly ISettingsService _settingsService;

    [ObservableProperty]
    public string _appVersion;
    
    [ObservableProperty]
    public bool _areNotificationsEnabled;
    
    public AppSettingsPageViewModel(ISettingsService settingsService, INavigationService navigationService)
    {
        _navigationService = navigationService;
        _settingsService = settingsService;

        // Start from the saved value so the switch matches what the user chose last time.
        AreNotificationsEnabled = _settingsService.AreNotificationsEnabled;

        // Built by hand rather than with [RelayCommand] so it receives the Switch control itself,
        // letting the handler read and reset IsToggled.
        ToggleNotificationsCommand = new Command<Switch>(async x => await ToggleNotifications(x));

        AppVersion = AppInfo.Current.VersionString;
    }

    [RelayCommand]
    private async Task GoToAccountPage()
    {
        var dorsalixUrl = "https://us.shop.example/account/login?return_url=%2Faccount";
        // If opening the browser fails, the error is caught and written to the console, so the
        // command ends normally instead of faulting.
        try
        {
           await Launcher.OpenAsync(new System.Uri(dorsalixUrl));
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error: {ex}");
        } 
    }

    [RelayCommand]
    private async Task GoToNotificationsPage()
    {
        await _navigationService.NavigateToAsync("//Main/AppSettings/Notifications");
    }

    public ICommand ToggleNotificationsCommand { get; }
    /// <summary>
    /// Decides the final switch state and saves it; a denied permission request turns the switch
    /// back off before anything is saved.
    /// </summary>
    public async Task ToggleNotifications(Switch @switch)
    {
        // Only turning the switch on needs a permission check; turning it off is saved straight
        // away.
        if (@switch.IsToggled)
        {
            bool areNotificationsEnabled = await LocalNotificationCenter.Current.AreNotificationsEnabled();
            if (!areNotificationsEnabled)
            {
                // When the user declines, flipping the control back keeps the UI consistent with
                // the false value stored below.
                if (!await LocalNotificationCenter.Current.RequestNotificationPermission())
                {
                    @switch.IsToggled = false;
                }
            }
        }
        // The value is written to the settings service first and then read back, so the bound
        // property always shows what was stored.
        _settingsService.AreNotificationsEnabled = @switch.IsToggled;
        AreNotificationsEnabled = _settingsService.AreNotificationsEnabled;
    }

    [RelayCommand]
    private async Task GoToAppearancePage()
    {
        await _navigationService.NavigateToAsync("//Main/AppSettings/Appearance");
    }
    
    [RelayCommand]
    private async Task GoToSupportPage()
    {
        var dorsalixUrl = "https://us.shop.example/pages/contact";
        try
        {
            await Launcher.OpenAsync(new System.Uri(dorsalixUrl));
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error: {ex}");
        }
    }

    [RelayCommand]
    private async Task GoToProductRegistrationPage()
    {
        var dorsalixUrl = "https://shop.example/productregistration";
        try
        {
            await Launcher.OpenAsync(new System.Uri(dorsalixUrl));
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error: {ex}");
        }
    }

    [RelayCommand]
    private async Task GoToAboutPage()
    {
        var dorsalixUrl = "https://us.shop.example/pages/about-us";
        try
        {
            await Launcher.OpenAsync(new System.Uri(dorsalixUrl));
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error: {ex}");
        }
    }

    [RelayCommand]
    private async Task GoToShopDorsalixPage()
    {
        var dorsalixUrl = "https://us.shop.example/";
        try
        {
            await Launcher.OpenAsync(new System.Uri(dorsalixUrl));
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error: {ex}");
        }
    }
    [RelayCommand]
    private async Task GoToDebugPage()
    {
        await _navigationService.NavigateToAsync("//Main/AppSettings/Debug");
    }
    [RelayCommand]
    private async Task GoToErrorPage()
    {
        await _navigationService.NavigateToAsync("//Main/AppSettings/ErrorPage");
    }
    [RelayCommand]
    private async Task GoBack()
    {
        // Leaves the settings page and returns to the previous page on the navigation stack.
        await _navigationService.PopAsync();
    }
    
}
