/*
 * Shows stored app errors, read once when the view model is built, and lets the user delete them
 * all or go back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Models;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.ViewModels;

public partial class ErrorPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly MobileCommanderDatabase _database;

    [ObservableProperty]
    List<AppError> _errorMessages;

    public ErrorPageViewModel(INavigationService navigationService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        _database = database;
        ErrorMessages = _database.Get<AppError>();
    }

    [RelayCommand]
    private async Task ClearErrors()
    {
        await _database.DeleteAllAsync<AppError>();
        // A new empty list is assigned because a plain List raises no change on its own; the
        // generated property setter notifies the view.
        ErrorMessages = [];
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }
}
