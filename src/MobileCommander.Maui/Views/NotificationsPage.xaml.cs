/*
 * Shows the notifications screen, binds it to a view model built from the injected services, and
 * sends the hardware back button through the navigation service.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Navigation;
using MobileCommander.Services.Settings;

namespace MobileCommander.Maui;
public partial class NotificationsPage : ContentPage
{
	private readonly INavigationService _navigationService;

	public NotificationsPage(INavigationService navigationService, ISettingsService settingsService)
	{
        _navigationService = navigationService;
		InitializeComponent();
        BindingContext = new NotificationsPageViewModel(navigationService, settingsService);

    }

    protected override bool OnBackButtonPressed()
    {
        _ = _navigationService.PopAsync();
        // The pop runs without being awaited, and returning true marks the back press as handled
        // so the platform does not also navigate back on its own.
        return true;
    }
}
