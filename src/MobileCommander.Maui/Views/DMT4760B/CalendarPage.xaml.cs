/*
 * Code-behind for a calendar page that builds its own view model from the injected services and
 * sends the hardware back button through the navigation service.
 */
using MobileCommander.Maui.Database;
using MobileCommander.Maui.ViewModels.DMT4760B;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
namespace MobileCommander.Maui.Views.DMT4760B;

public partial class CalendarPage : ContentPage
{
    readonly INavigationService _navigationService;
    readonly MobileCommanderDatabase _database;

    public CalendarPage(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        _database = database;
        InitializeComponent();
        BindingContext = new CalendarPageViewModel(navigationService, dialogService, database);
    }

    protected override bool OnBackButtonPressed()
    {
        // The pop is not awaited, and returning true marks the back press as handled, so the
        // platform's default back action does not also run.
        _ = _navigationService.PopAsync();
        return true;
    }
}
