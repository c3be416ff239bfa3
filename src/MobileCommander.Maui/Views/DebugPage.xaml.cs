/*
 * Debug screen whose view model and hardware back button both navigate through the same injected
 * navigation service.
 */
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui;

public partial class DebugPage : ContentPage
{
    private readonly INavigationService _navigationService;
    
    public DebugPage(INavigationService navigationService)
    {
        _navigationService = navigationService;
        InitializeComponent();
        BindingContext = new ViewModels.DebugPageViewModel(navigationService);
    }
    
    protected override bool OnBackButtonPressed()
    {
        _navigationService.PopAsync();
        // Returning true marks the press as handled, so the default back action doesn't also pop
        // the page.
        return true;
    }
}
