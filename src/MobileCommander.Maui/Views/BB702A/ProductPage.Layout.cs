/*
 * Builds the product page's controls in code: the constructor sets the injected view model as
 * BindingContext, then BuildLayout creates each control and binds it by path to a view model
 * property or command. Page lifecycle events and slider value changes reach commands through
 * EventToCommandBehavior, and the Shell back button runs GoBackCommand. The paths are strings
 * resolved at runtime; nameof only checks at compile time that the member names exist.
 */
using CommunityToolkit.Maui.Behaviors;
using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Maui.BB702A;

public partial class ProductPage : ContentPage
{
    public ProductPage(ProductPageViewModel viewModel /* needed because the view model is registerd as a service */)
    {
        InitializeComponent();
        BindingContext = viewModel;
        BuildLayout();
    }

    void BuildLayout()
    {
        // Setting a command on BackButtonBehavior makes the Shell back button run GoBackCommand in
        // place of Shell's default back navigation.
        var backButtonBehavior = new BackButtonBehavior();
        backButtonBehavior.SetBinding(BackButtonBehavior.CommandProperty, nameof(ProductPageViewModel.GoBackCommand));
        Shell.SetBackButtonBehavior(this, backButtonBehavior);

        // Event names are matched as strings, so a misspelled name only shows up at runtime.
        Behaviors.Add(CreateEventToCommand("Appearing", nameof(ProductPageViewModel.AppearingCommand)));
        Behaviors.Add(CreateEventToCommand("Disappearing", nameof(ProductPageViewModel.DisappearingCommand)));

        var productNameLabel = new Label();
        productNameLabel.SetBinding(Label.TextProperty, nameof(ProductPageViewModel.ProductName));

        var connectButton = new Button();
        // Despite the variable name, this button runs ScanCommand.
        connectButton.SetBinding(Button.CommandProperty, nameof(ProductPageViewModel.ScanCommand));
        connectButton.SetBinding(Button.TextProperty, nameof(ProductPageViewModel.ConnectButtonText));

        var swingGearLabel = new Label();
        swingGearLabel.SetBinding(Label.TextProperty, nameof(ProductPageViewModel.SwingGearSliderDisplay));

        // No Minimum or Maximum is set, so this slider uses the default range of 0 to 1.
        var swingGearSlider = new Slider();
        swingGearSlider.Behaviors.Add(CreateEventToCommand("ValueChanged", nameof(ProductPageViewModel.SwingGearSliderValueChangedCommand)));
        swingGearSlider.SetBinding(VisualElement.IsEnabledProperty, nameof(ProductPageViewModel.IsDeviceConnected));
        // Slider.Value binds two-way by default, and a value pushed from the view model also
        // raises ValueChanged, so the command runs for view model updates as well as drags.
        swingGearSlider.SetBinding(Slider.ValueProperty, nameof(ProductPageViewModel.SwingGearSliderValue));

        var swingTimerLabel = new Label();
        swingTimerLabel.SetBinding(Label.TextProperty, nameof(ProductPageViewModel.SwingTimerSelectedMinutesDisplay));

        // Like the gear slider, this one keeps the default 0 to 1 range and is enabled only while
        // IsDeviceConnected is true.
        var swingTimerSlider = new Slider();
        swingTimerSlider.Behaviors.Add(CreateEventToCommand("ValueChanged", nameof(ProductPageViewModel.SwingTimerSliderValueChangedCommand)));
        swingTimerSlider.SetBinding(VisualElement.IsEnabledProperty, nameof(ProductPageViewModel.IsDeviceConnected));
        swingTimerSlider.SetBinding(Slider.ValueProperty, nameof(ProductPageViewModel.SwingTimerSliderValue));

        // Each mode button's IsEnabled follows the other mode's flag: Normal is enabled while
        // IsSleepModeEnabled is true, and Sleep while IsNormalModeEnabled is true.
        var normalModeButton = CreateModeButton("Normal",
            nameof(ProductPageViewModel.EnableNormalModeCommand),
            nameof(ProductPageViewModel.IsSleepModeEnabled),
            nameof(ProductPageViewModel.NormalModeTextColor));

        var sleepModeButton = CreateModeButton("Sleep",
            nameof(ProductPageViewModel.EnableSleepModeCommand),
            nameof(ProductPageViewModel.IsNormalModeEnabled),
            nameof(ProductPageViewModel.SleepModeTextColor));

        var powerButton = new Button { Text = "Power" };
        powerButton.SetBinding(Button.CommandProperty, nameof(ProductPageViewModel.TogglePowerCommand));

        var musicButton = new Button { Text = "Music" };
        musicButton.SetBinding(Button.CommandProperty, nameof(ProductPageViewModel.GoToMusicPageCommand));

        // Controls stack vertically in the listed order, and the ScrollView lets the column scroll
        // when it is taller than the screen.
        Content = new ScrollView
        {
            Content = new VerticalStackLayout
            {
                Children =
                {
                    productNameLabel,
                    connectButton,
                    swingGearLabel,
                    swingGearSlider,
                    swingTimerLabel,
                    swingTimerSlider,
                    normalModeButton,
                    sleepModeButton,
                    powerButton,
                    musicButton
                }
            }
        };
    }

    /// <summary>
    /// Binds the command by path rather than passing a command object, so it resolves against the
    /// behavior's binding context when the named event fires.
    /// </summary>
    static EventToCommandBehavior CreateEventToCommand(string eventName, string commandPath)
    {
        var behavior = new EventToCommandBehavior { EventName = eventName };
        behavior.SetBinding(EventToCommandBehavior.CommandProperty, commandPath);
        return behavior;
    }

    /// <summary>
    /// The caption is fixed; the command, enabled state and text color all come from bindings.
    /// </summary>
    static Button CreateModeButton(string text, string commandPath, string isEnabledPath, string textColorPath)
    {
        var button = new Button { Text = text };
        button.SetBinding(Button.CommandProperty, commandPath);
        button.SetBinding(VisualElement.IsEnabledProperty, isEnabledPath);
        button.SetBinding(Button.TextColorProperty, textColorPath);
        return button;
    }
}
