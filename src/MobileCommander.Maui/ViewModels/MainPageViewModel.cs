/*
 * Backs the main page. It lists saved products from the database, shows a button only when some
 * exist, and routes a tapped product to the page for its product type. Each time the page appears,
 * all Bluetooth devices are disconnected and the list is reloaded. Selection highlights the chosen
 * item through its BackgroundColor and is cleared after navigation.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using System.Collections.ObjectModel;

namespace MobileCommander.Maui.ViewModels;
public partial class MainPageViewModel : ObservableObject
{
    /// <summary>
    /// Has no change notification, so the same instance is refilled rather than replaced to keep
    /// bindings current.
    /// </summary>
    public ObservableCollection<UserProductModel> UserProductModels { get; set; }

    [ObservableProperty]
    string _greetingText = "Welcome to Dorsalix!";

    [ObservableProperty]
    bool _isButtonVisible;

    [ObservableProperty]
    UserProductModel _selectedUserProductModel;

    private readonly BluetoothCollector _bluetoothCollector;
    private readonly INavigationService _navigationService;
    private readonly IDialogService _dialogService;
    private MobileCommanderDatabase _database;

    public MainPageViewModel(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database, BluetoothCollector bluetoothCollector)
    {
        _navigationService = navigationService;
        _dialogService = dialogService;
        _database = database;
        _bluetoothCollector = bluetoothCollector;

        var productModels = _database.Get<UserProductModel>();
        UserProductModels = new ObservableCollection<UserProductModel>(productModels);
    }

    /// <summary>
    /// Empties and refills the existing collection from the database.
    /// </summary>
    private void RefreshCollectionView()
    {
        UserProductModels.Clear();

        foreach (var item in _database.Get<UserProductModel>())
        {
            UserProductModels.Add(item);
        }
    }

    [RelayCommand]
    private async Task PageAppearing()
    {
        // Drops every Bluetooth connection on each return to this page, before the list is
        // reloaded.
        _bluetoothCollector.DisconnectAllDevices();

        RefreshCollectionView();

        if (UserProductModels.Any())
        {
            IsButtonVisible = true;
        }
        else
        {
            IsButtonVisible = false;
        }
    }

    [RelayCommand]
    private void PageDisappearing()
    {

    }

    [RelayCommand]
    private async Task GoToAddProductPage()
    {
        await _navigationService.NavigateToAsync("//Main/SelectProduct");
    }

    [RelayCommand]
    private async Task GoToAppSettingsPage()
    {
        await _navigationService.NavigateToAsync("//Main/AppSettings");
    }

    [RelayCommand]
    private async Task UserProductModelSelected(UserProductModel userProductModel)
    {
        // The collector is told of the selection first. BB702A pages get the collector as a
        // parameter, thermometer pages get the product, and any other type stays on this page.
        if (userProductModel != null)
        {
            _bluetoothCollector.ChangeSelectedProductModel(userProductModel);

            if (userProductModel.ProductTypeId == ProductTypeId.BB702A)
            {
                await _navigationService.NavigateToAsync("//Main/BB702A/ProductPage", new Dictionary<string, object> { { "BluetoothCollector", _bluetoothCollector } });
            }
            else if (userProductModel.ProductTypeId == ProductTypeId.Thermometer)
            {
                await _navigationService.NavigateToAsync("//Main/DMT4760B/ProductPage", new Dictionary<string, object> { { "UserProductModel", userProductModel } });
            }

            // Resetting to null lets the same item raise a selection change again and, through the
            // changing hook, clears its highlight.
            SelectedUserProductModel = null;
        }
    }

    [RelayCommand]
    private async Task GoToRemoveProductPage()
    {
        await _navigationService.NavigateToAsync("//Main/RemoveProduct");
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }

    /// <summary>
    /// Runs before the selected value changes: the old item's color is set to fully transparent
    /// (alpha 00), and the new item gets the highlight color.
    /// </summary>
    partial void OnSelectedUserProductModelChanging(UserProductModel oldValue, UserProductModel newValue)
    {
        if (oldValue is not null)
        {
            oldValue.BackgroundColor = Color.FromArgb("#00000000");
        }

        if (newValue is not null)
        {
            newValue.BackgroundColor = Color.FromArgb("#de8f8c");
        }
    }
}
