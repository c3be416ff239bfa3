using MobileCommander.Maui.Database;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui;

// All the XAML files have been modified to include a partial declaration
// because they now generate code as a part of the build.
public partial class SelectProductModelPage : ContentPage
{
    private readonly INavigationService _navigationService;

	public SelectProductModelPage(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
	{
        _navigationService = navigationService;

        InitializeComponent();

        // The view model receives the same navigation service instance the page uses for the back
        // key.
        BindingContext = new SelectProductModelPageViewModel(navigationService, dialogService, database);
    }

    /// <summary>
    /// True stops the platform's own back step; the pop task is discarded.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        _ = _navigationService.PopAsync();
        return true;
    }
}
