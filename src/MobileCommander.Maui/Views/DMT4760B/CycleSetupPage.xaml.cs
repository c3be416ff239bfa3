/*
 * Code-behind for a MAUI page that builds its view model from the injected services and sends the
 * hardware back button through the navigation service.
 */
using MobileCommander.Maui.Database;
using MobileCommander.Maui.ViewModels.DMT4760B;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.Views.DMT4760B;

public partial class CycleSetupPage : ContentPage
{
    private readonly INavigationService _navigationService;


    public CycleSetupPage(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        InitializeComponent();
        BindingContext = new CycleSetupPageViewModel(navigationService, dialogService, database);
    }

    protected override bool OnBackButtonPressed()
    {
        _navigationService.PopAsync();
        // Returning true cancels the platform's own back handling, so only the navigation
        // service's pop removes the page.
        return true;
    }
}
