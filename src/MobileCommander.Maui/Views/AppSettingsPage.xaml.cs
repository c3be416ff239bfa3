/*
 * Settings screen whose bindings come from a view model built with the injected services, and
 * whose hardware back button is routed through the shared navigation service.
 */
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Navigation;
using MobileCommander.Services.Settings;

namespace MobileCommander.Maui;

public partial class AppSettingsPage : ContentPage
{
    private readonly INavigationService _navigationService;

    public AppSettingsPage(ISettingsService settingsService,
                           INavigationService navigationService)
    {
        _navigationService = navigationService;

        InitializeComponent();

        BindingContext = new AppSettingsPageViewModel(settingsService,
                                                      navigationService);
    }

    protected override bool OnBackButtonPressed()
    {
        _navigationService.PopAsync();

        // Returning true marks the back press as handled, so the platform skips its own back
        // navigation and only the service's pop runs.
        return true;
    }
}
