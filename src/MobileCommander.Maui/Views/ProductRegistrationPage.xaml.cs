/*
 * Shows the product registration screen with a view model that shares the injected navigation
 * service, and sends back-button presses through that service.
 */
using MobileCommander.Services.Navigation;
using ContentPage = Microsoft.Maui.Controls.ContentPage;

namespace MobileCommander.Maui;

public partial class ProductRegistrationPage : ContentPage
{
    private readonly INavigationService _navigationService;

    public ProductRegistrationPage(INavigationService navigationService)
    {
        _navigationService = navigationService;
        
        InitializeComponent();

        BindingContext = new ViewModels.ProductRegistrationPageViewModel(navigationService);
    }
    
    protected override bool OnBackButtonPressed()
    {
        _navigationService.PopAsync();
        // Returning true marks the press as handled, so the platform's default back handling is
        // skipped.
        return true;
    }
}
