/*
 * Shows product selection: the page builds its view model from the injected navigation service and
 * database, and sends the hardware back button through that same navigation service.
 */
using MobileCommander.Maui.Database;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui;

public partial class SelectProductPage : ContentPage
{
    private readonly INavigationService _navigationService;
    
    public SelectProductPage(INavigationService navigationService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        
        InitializeComponent();
        BindingContext = new SelectProductPageViewModel(navigationService, database);
    }
    
    protected override bool OnBackButtonPressed()
    {
        _navigationService.PopAsync();
        
        // Returning true marks the back press as handled, so the platform's default back
        // navigation does not also run.
        return true;
    }
}
