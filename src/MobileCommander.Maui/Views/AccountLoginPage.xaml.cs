/*
 * Login page that binds a view model built on the injected navigation service and sends hardware
 * back presses through that same service.
 */
namespace MobileCommander.Maui;

using Controls;
using MobileCommander.Services.Navigation;
using ViewModels;

public partial class AccountLoginPage : ContentPage
{
    private readonly INavigationService _navigationService;

    public AccountLoginPage(INavigationService navigationService)
    {
        _navigationService = navigationService;

        InitializeComponent();

        BindingContext = new AccountLoginPageViewModel(navigationService);
    }

    #region Overrided Page Life Cycle

    protected override bool OnBackButtonPressed()
    {
        _navigationService.PopAsync();
        // Returning true marks the press as handled, so the default back navigation doesn't also
        // run.
        return true;
    }

    #endregion
}
