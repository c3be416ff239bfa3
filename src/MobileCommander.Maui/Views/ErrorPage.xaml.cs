/*
 * Code-behind for a MAUI page that binds to an error view model built from the injected services
 * and sends the hardware back button through the navigation service.
 */
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Navigation;
namespace MobileCommander.Maui;

public partial class ErrorPage : ContentPage
{
    private readonly INavigationService _navigationService;
    public ErrorPage(INavigationService navigationService, Database.MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        InitializeComponent();
        BindingContext = new ErrorPageViewModel(navigationService, database);
    }

    protected override bool OnBackButtonPressed()
    {
        // The pop is started without awaiting because this override must return a bool
        // synchronously; returning true tells MAUI the press is handled, so the default back
        // action is skipped.
        _ = _navigationService.PopAsync();
        return true;
    }
}
