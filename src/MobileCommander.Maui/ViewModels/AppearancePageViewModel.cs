/*
 * Backs the appearance page with one generated command, GoBackCommand, which awaits the injected
 * navigation service's PopAsync to leave the page.
 */
using MobileCommander.Services.Navigation;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace MobileCommander.Maui.ViewModels;
public partial class AppearancePageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;

    public AppearancePageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }

}
