/*
 * Chart page code-behind: it builds its ChartPageViewModel from the services it is given and sends
 * the phone's back key to the navigation service.
 */
using MobileCommander.Maui.Database;
using MobileCommander.Maui.ViewModels.DMT4760B;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.Views.DMT4760B;

public partial class ChartPage : ContentPage
{
    private readonly INavigationService _navigationService;

    public ChartPage(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        InitializeComponent();
        BindingContext = new ChartPageViewModel(navigationService, dialogService, database);
    }

    protected override bool OnBackButtonPressed()
    {
        _navigationService.PopAsync();
        // Returning true marks the key as handled, so the default back navigation does not also
        // run.
        return true;
    }
}
