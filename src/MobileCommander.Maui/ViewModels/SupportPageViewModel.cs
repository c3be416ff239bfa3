/*
 * Opens the email support page with a fade-in by pushing it directly onto the Shell stack, and
 * pops back through the navigation service.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.ViewModels;

public partial class SupportPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;

    public SupportPageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }


    [RelayCommand]
    private async Task GoToEmailSupportPage()
    {
        var nextPage = new EmailSupportPage(_navigationService);

        // The page is pushed without animation while transparent, and FadeTo then raises its
        // opacity to 1 over 500 ms.
        nextPage.Opacity = 0;

        await Shell.Current.Navigation.PushAsync(nextPage, false);

        await nextPage.FadeTo(1, 500);
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }
}
