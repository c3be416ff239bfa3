namespace MobileCommander.Maui.BB702A;

using MobileCommander.Maui.Database;
using MobileCommander.Maui.ViewModels.BB702A;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

public partial class ProductPage
{
    private readonly INavigationService _navigationService;

    public ProductPage(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        InitializeComponent();

        BindingContext = new ProductPageViewModel(navigationService, dialogService, database);
    }

    protected override bool OnBackButtonPressed()
    {
        _navigationService.PopAsync();
        return true;
    }

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();

        // Set accessibility properties programmatically
        SetSliderContentDescription("swingGearSlider", "Adjust the rocking speed of the baby swing");
        SetSliderContentDescription("swingTimerSlider", "Adjust the rocking timer of the baby swing");
        SetImageButtonContentDescription("productRemotePageNavigationButton", "Go to the product remote page");
        SetImageButtonContentDescription("togglePowerButton", "Toggle the power of the device on or off");
        SetImageButtonContentDescription("musicPageNavigationButton", "Go to the music player page");
        SetImageButtonContentDescription("backButton", "Go Back");
    }

    private void SetImageButtonContentDescription(string buttonName, string contentDescription)
    {
#if ANDROID
        if (FindByName(buttonName) is Microsoft.Maui.Controls.ImageButton button &&
            button.Handler?.PlatformView is Google.Android.Material.ImageView.ShapeableImageView androidButton)
        {
            androidButton.ContentDescription = contentDescription;
        }
#endif
    }

    private void SetSliderContentDescription(string sliderName, string contentDescription)
    {
#if ANDROID
        if (FindByName(sliderName) is Microsoft.Maui.Controls.Slider slider &&
            slider.Handler?.PlatformView is Android.Widget.SeekBar androidSlider)
        {
            androidSlider.ContentDescription = contentDescription;
        }
#endif
    }
}
