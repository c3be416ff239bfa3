/*
 * Builds its view model from the injected navigation service and sends the hardware back button
 * through that same service.
 */
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui;

public partial class EmailSupportPage : ContentPage
{
	private readonly INavigationService _navigationService;

	public EmailSupportPage(INavigationService navigationService)
	{
		_navigationService = navigationService;
		InitializeComponent();
		BindingContext = new EmailSupportPageViewModel(navigationService);
	}

	protected override bool OnBackButtonPressed()
	{
		_navigationService.PopAsync();
		// Returning true marks the back press as handled, so the platform does not also pop the
		// page.
		return true;
	}
}
