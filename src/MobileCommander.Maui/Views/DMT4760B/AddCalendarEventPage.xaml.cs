/*
 * Builds the page's view model from the injected navigation, dialog, mood and symptom services,
 * and sends the hardware back button through the same navigation service.
 */
using OnScreenSizeMarkup.Maui;

using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using MobileCommander.Maui.Repositories.DMT4760B;
using MobileCommander.Maui.ViewModels.DMT4760B;

namespace MobileCommander.Maui.Views.DMT4760B;

public partial class AddCalendarEventPage : ContentPage
{
	private readonly INavigationService _navigationService;

	public AddCalendarEventPage(
        INavigationService navigationService,
        IDialogService dialogService,
        MoodRepository moodRepository,
        SymptomRepository symptomRepository)
    {
        _navigationService = navigationService;
		BindingContext = new AddCalendarEventPageViewModel(
            navigationService,
            dialogService,
            moodRepository,
            symptomRepository);
		InitializeComponent();
	}

	protected override bool OnBackButtonPressed()
	{
		_navigationService.PopAsync();

		// Returning true marks the back press as handled, so the default back action does not also
		// run; the pop above is started without being awaited.
		return true;
	}
}
