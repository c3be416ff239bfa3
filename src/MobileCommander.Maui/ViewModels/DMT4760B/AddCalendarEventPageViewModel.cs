/*
 * Loads the complete mood and symptom lists into two bindable collections when the page appears,
 * and pops the page when the user goes back. Both collections are replaced as a whole, never
 * changed in place, so that each load raises a property-change notification that the view can
 * react to.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Maui.Models.DMT4760B;
using MobileCommander.Maui.Repositories.DMT4760B;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileCommander.Maui.ViewModels.DMT4760B;

public partial class AddCalendarEventPageViewModel: ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly IDialogService _dialogService;
    private readonly MoodRepository _moodRepository;
    private readonly SymptomRepository _symptomRepository;

    public AddCalendarEventPageViewModel(INavigationService navigationService, IDialogService dialogService, MoodRepository moodRepository, SymptomRepository symptomRepository)
    {
        _navigationService = navigationService;
        _dialogService = dialogService;
        _moodRepository = moodRepository;
        _symptomRepository = symptomRepository;
    }
    /// <summary>
    /// Starts as an empty list so bindings get an empty collection, not null, until Appearing
    /// replaces it.
    /// </summary>
    private ICollection<Mood> _moods = new List<Mood>();

    public ICollection<Mood> Moods
    {
        get { return _moods; }
        // SetProperty notifies only when a different reference is assigned, so items added to the
        // existing list would not refresh the view.
        set { SetProperty(ref _moods, value); }
    }

    private ICollection<Symptom> _symptoms = new List<Symptom>();

    public ICollection<Symptom> Symptoms
    {
        get { return _symptoms; }
        set { SetProperty(ref _symptoms, value); }
    }


    /// <summary>
    /// The two loads are awaited in sequence, so Moods is already set and shown while symptoms are
    /// still being fetched.
    /// </summary>
    [RelayCommand]
    private async Task Appearing()
    {
        Moods = await _moodRepository.GetAllMoods();
        Symptoms = await _symptomRepository.GetAllSymptoms();
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }
}
