/*
 * Backs the account login page with two generated commands: GoToAccountSignUpPageCommand navigates
 * through the injected navigation service to a sign-up route, and GoBackCommand pops the current
 * page.
 */
using MobileCommander.Services.Navigation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace MobileCommander.Maui.ViewModels;
public partial class AccountLoginPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;

    public AccountLoginPageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    [RelayCommand]
    private async Task GoToAccountSignUpPage()
    {
        // The route string starts at //Main and places AccountSignUp beneath AccountLogin in the
        // AppSettings branch.
        await _navigationService.NavigateToAsync("//Main/AppSettings/AccountLogin/AccountSignUp", null);
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }
}
