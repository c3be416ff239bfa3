/*
 * A content view with a bindable page title and a GoBackCommand that calls PopAsync on a
 * navigation service. The parameterless constructor creates its own NavigationService, so the
 * control can be built from markup. The other constructor uses the service it is given.
 */
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.Controls;

public class BackNavigationView : ContentView
{
    private readonly INavigationService _navigationService;

    public static readonly BindableProperty PageTitleProperty = BindableProperty.Create(
                nameof(PageTitle),
                typeof(string),
                typeof(BackNavigationView),
                string.Empty,
                BindingMode.TwoWay
        );

    public string PageTitle
    {
        get => (string)GetValue(PageTitleProperty);
        set => SetValue(PageTitleProperty, value);
    }

    public System.Windows.Input.ICommand GoBackCommand { get; }
    
    public BackNavigationView() 
    {
        _navigationService = new NavigationService();
        GoBackCommand = new Command(GoBack);
    }

    public BackNavigationView(INavigationService navigationService) 
    {
        _navigationService = navigationService;
        GoBackCommand = new Command(GoBack);
    }

    /// <summary>
    /// This is async void because Command takes a plain Action, so whoever runs the command does
    /// not wait for PopAsync.
    /// </summary>
    private async void GoBack()
    {
        await _navigationService.PopAsync();
    }
}
