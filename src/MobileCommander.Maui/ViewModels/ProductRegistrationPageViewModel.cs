/*
 * Backs a page whose only action is the generated GoBackCommand, which pops the navigation stack.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.ViewModels;

public partial class ProductRegistrationPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;

    public ProductRegistrationPageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }
}
