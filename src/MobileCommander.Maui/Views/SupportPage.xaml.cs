/*
 * Support screen whose view model and hardware back button both navigate through the one injected
 * navigation service.
 */
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Navigation;
namespace MobileCommander.Maui;

public partial class SupportPage : ContentPage
{
    private readonly INavigationService _navigationService;
    public SupportPage(INavigationService navigationService)
	{
        _navigationService = navigationService;
		InitializeComponent();
        BindingContext = new SupportPageViewModel(navigationService);
    }
    protected override bool OnBackButtonPressed()
    {
        _navigationService.PopAsync();
        // True marks the press handled, so the platform's default back action doesn't also run.
        return true;
    }
}
