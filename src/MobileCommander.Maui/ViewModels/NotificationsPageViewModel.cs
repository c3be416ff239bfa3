/*
 * Keeps the app's notification setting in step with a switch on the page, and asks the operating
 * system for notification permission when the switch is turned on. The constructor loads
 * AreNotificationsEnabled from the settings service. ToggleNotifications runs through a command
 * that is handed the Switch control itself. It may turn the switch back off, then writes the
 * switch state to settings and reads it back.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Services.Navigation;
using MobileCommander.Services.Settings;
using Plugin.LocalNotification;
using Plugin.LocalNotification.AndroidOption;

namespace MobileCommander.Maui.ViewModels;

public partial class NotificationsPageViewModel : ObservableObject
{
    private readonly ISettingsService _settingsService;
    private readonly INavigationService _navigationService;

    [ObservableProperty]
    public bool _areNotificationsEnabled;

    public NotificationsPageViewModel(INavigationService navigationService, ISettingsService settingsService)
    {
        _navigationService = navigationService;
        _settingsService = settingsService;

        AreNotificationsEnabled = _settingsService.AreNotificationsEnabled;

        // The command takes the Switch itself rather than a bool, so ToggleNotifications can both
        // read it and reset it.
        ToggleNotificationsCommand = new Command<Switch>(async x => await ToggleNotifications(x));
    }

    public ICommand ToggleNotificationsCommand { get; }

    /// <summary>
    /// Toggles if notifications are enabled or not.
    /// When toggled ON, also checks if the user has enabled notifications permissions.
    /// </summary>
    public async Task ToggleNotifications(Switch @switch)
    {
        if (@switch.IsToggled)
        {
            // Turning the switch off skips this branch, and permission is only requested when it
            // isn't already granted.
            var needsPermissions = !await LocalNotificationCenter.Current.AreNotificationsEnabled();
            if (needsPermissions)
            {
                if (!await LocalNotificationCenter.Current.RequestNotificationPermission())
                {
                    // A refused request turns the switch back off, so the value stored below is
                    // false.
                    @switch.IsToggled = false;
                }
            }
        }

        _settingsService.AreNotificationsEnabled = @switch.IsToggled;

        // Read back from the settings service so the bound property shows what was actually
        // stored.
        AreNotificationsEnabled = _settingsService.AreNotificationsEnabled;
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }
}
