/*
 * A bottom navigation bar with a bindable page name and three commands, each passing one fixed
 * absolute route under //Main/DMT4760B to a navigation service. Both constructors wire the same
 * three commands. The parameterless one creates its own NavigationService so the bar can be built
 * from markup, and the other uses the service it is given.
 */
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.Controls;

public class ThermometerBottomNav : ContentView
{
    /// <summary>
    /// This defaults to an empty string and binds two-way, so a binding on PageName can both set
    /// the value and receive it.
    /// </summary>
    public static readonly BindableProperty PageNameProperty = BindableProperty.Create(
                      nameof(PageName),
                      typeof(string),
                      typeof(ThermometerBottomNav),
                      string.Empty,
                      BindingMode.TwoWay
              );
    
    private readonly INavigationService _navigationService;
    
    public string PageName
    {
        get => (string)GetValue(PageNameProperty);
        set => SetValue(PageNameProperty, value);
    }

    public System.Windows.Input.ICommand GoToChartPageCommand { get; }
    public System.Windows.Input.ICommand GoToCalendarPageCommand { get; }
    public System.Windows.Input.ICommand GoToThermometerPageCommand { get; }

    public ThermometerBottomNav()
    {
        _navigationService = new NavigationService();
        GoToChartPageCommand = new Command(GoToChartPage);
        GoToCalendarPageCommand = new Command(GoToCalendarPage);
        GoToThermometerPageCommand = new Command(GoToThermometerPage);
    }

    public ThermometerBottomNav(INavigationService navigationService) 
    {
        _navigationService = navigationService;
        GoToChartPageCommand = new Command(GoToChartPage);
        GoToCalendarPageCommand = new Command(GoToCalendarPage);
        GoToThermometerPageCommand = new Command(GoToThermometerPage);
    }

    /// <summary>
    /// The three handlers differ only in the route they pass, and none of them reads PageName. They
    /// are async void to fit Command's Action delegate.
    /// </summary>
    private async void GoToChartPage()
    {
        await _navigationService.NavigateToAsync("//Main/DMT4760B/ChartPage");
    }

    private async void GoToCalendarPage()
    {
        await _navigationService.NavigateToAsync("//Main/DMT4760B/CalendarPage");
    }

    private async void GoToThermometerPage()
    {
        await _navigationService.NavigateToAsync("//Main/DMT4760B/ProductPage");
    }
}
