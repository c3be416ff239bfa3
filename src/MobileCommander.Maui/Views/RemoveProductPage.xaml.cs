/*
 * Sets up a page whose XAML bindings resolve against a new view model built from the navigation,
 * dialog and database services passed in.
 */
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui;

public partial class RemoveProductPage : ContentPage
{
	public RemoveProductPage(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
	{
		InitializeComponent();
		// Each page instance gets its own view model, and the three services pass straight through
		// to it.
		BindingContext = new RemoveProductPageViewModel(navigationService, dialogService, database);
	}
}
