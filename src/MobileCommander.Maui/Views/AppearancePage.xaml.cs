/*
 * Shows the appearance page, gives its view model the injected navigation service, and sends the
 * hardware back button through that same service.
 */
using Microsoft.Maui.Controls;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui;

public partial class AppearancePage : ContentPage
{
	private readonly INavigationService _navigationService;

	public AppearancePage(INavigationService navigationService)
	{
		_navigationService = navigationService;
		InitializeComponent();
		BindingContext = new AppearancePageViewModel(navigationService);
	}
	
	protected override bool OnBackButtonPressed()
	{
		_navigationService.PopAsync();
		// Returning true marks the back press as handled, so MAUI does not also pop the page after
		// the navigation service has done so.
		return true;
	}
}
