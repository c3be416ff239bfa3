using Microsoft.Maui.Controls.Xaml;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using MobileCommander.Maui.Database;

namespace MobileCommander.Maui.BB702A;

[XamlFilePath("Views\\BB702A\\MusicPage.xaml")]
public partial class MusicPage : ContentPage
{
    private readonly INavigationService _navigationService;

    public MusicPage(INavigationService navigationService,
                       IDialogService dialogService,
                       MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        InitializeComponent();

        BindingContext = new ViewModels.BB702A.MusicPageViewModel(navigationService, dialogService, database);
    }

    protected override bool OnBackButtonPressed()
    {
        _navigationService.PopAsync();
        return true;
    }

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();

        // Set AccessibilityText for individual ImageButtons
        SetImageButtonContentDescription(nameof(setMobilePhoneButton), "Set the music player to read from a mobile phone");
        SetImageButtonContentDescription(nameof(setUSBButton), "Set the music player to read from a connected USB drive");
        SetImageButtonContentDescription(nameof(setLocalButton), "Set the music player to read from the local device storage");
        SetSliderContentDescription(nameof(volumeSlider), "Adjust the volume of the music player");
        SetImageButtonContentDescription(nameof(repeatButton), "Set music playback to single or repeat");
        SetImageButtonContentDescription(nameof(previousTrackButton), "Play the previous track");
        SetImageButtonContentDescription(nameof(playButton), "Play the current track");
        SetImageButtonContentDescription(nameof(nextTrackButton), "Play the next track");
        SetImageButtonContentDescription(nameof(productRemotePageNavigationButton), "Go to the product remote page");
        SetImageButtonContentDescription(nameof(togglePowerButton), "Toggle the power of the device on or off");
        SetImageButtonContentDescription(nameof(musicPageNavigationButton), "Go to the music player page");
    }

    private void SetImageButtonContentDescription(string buttonName, string contentDescription)
    {

        var button = FindByName(buttonName);
        if (button != null)
        {
            var platformView = (button as ImageButton)?.Handler?.PlatformView;
            if (platformView != null)
            {
#if ANDROID
                if (platformView is Google.Android.Material.ImageView.ShapeableImageView aView)
                {
                    aView.ContentDescription = contentDescription;
                }
#endif
            }
        }
    }


    private void SetSliderContentDescription(string sliderName, string contentDescription)
    {
        var slider = FindByName(sliderName);
        if (slider != null)
        {
            var platformView = (slider as Slider)?.Handler?.PlatformView;
            if (platformView != null)
            {
#if ANDROID
                if (platformView is Android.Widget.SeekBar aView)
                {
                    aView.ContentDescription = contentDescription;
                }
#endif
            }
        }
    }
}
