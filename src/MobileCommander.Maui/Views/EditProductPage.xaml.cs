/*
 * Shows the product editing screen: builds the XAML view, binds a view model made from the
 * injected services and database, and sends the hardware back button through the navigation
 * service.
 */
using MobileCommander.Maui.Database;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.Views;

public partial class EditProductPage : ContentPage
{
	private readonly INavigationService _navigationService;

	public EditProductPage(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
	{
		_navigationService = navigationService;
		
		InitializeComponent();
		
		BindingContext = new ViewModels.EditProductPageViewModel(navigationService, dialogService, database);	
	}
	
	protected override bool OnBackButtonPressed() {
		_navigationService.PopAsync();
		// Returning true tells MAUI the back press is handled, so only the navigation service's
		// pop runs.
		return true;
	}
}
