/*
 * Sign-up page that shares its injected navigation service with its view model, and sends the
 * hardware back button through that service instead of the platform's default handling.
 */
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui;

public partial class AccountSignUpPage : ContentPage
{
    private readonly INavigationService _navigationService;

    public AccountSignUpPage(INavigationService navigationService)
    {
        _navigationService = navigationService;
        InitializeComponent();
        BindingContext = new AccountSignUpPageViewModel(navigationService);
    }
    
    
    protected override bool OnBackButtonPressed()
    {
        // PopAsync is not awaited, so this returns before navigation finishes; returning true
        // marks the press as handled so the platform does not also navigate back.
        _navigationService.PopAsync();

        return true;
    }
}
