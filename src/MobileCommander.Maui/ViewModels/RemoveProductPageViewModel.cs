/*
 * Lists the user's stored products and deletes the one the user selects. The list is loaded from
 * the database in the constructor and reloaded each time the page appears. Selecting a product
 * deletes its row and lowers the stored count for its product type. It also disconnects all
 * Bluetooth devices, clears the product's entry in the collector and navigates back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;

namespace MobileCommander.Maui.ViewModels;

public partial class RemoveProductPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly IDialogService _dialogService;
    private BluetoothCollector _bluetoothCollector;
    
    public ObservableCollection<UserProductModel> UserProductModels { get; set; }

    [ObservableProperty]
    UserProductModel _selectedUserProductModel;
    private MobileCommanderDatabase _database;

    public RemoveProductPageViewModel(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        _dialogService = dialogService;
        _database = database;

        // Taken from GetInstance rather than injected, so it is the collector that GetInstance
        // returns and not one owned by this page.
        _bluetoothCollector = BluetoothCollector.GetInstance();

        var products = _database.Get<UserProductModel>();

        UserProductModels = new ObservableCollection<UserProductModel>(products);
    }

    /// <summary>
    /// A Changing hook runs before the new value is stored, so oldValue is still the previous
    /// selection: it gets one background color and the new selection gets the highlight color.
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

    private void RefreshCollectionView()
    {
        // Cleared and refilled in place rather than replaced, so the collection instance the view
        // is bound to stays the same.
        UserProductModels.Clear();
        foreach (var product in _database.Get<UserProductModel>())
        {
            UserProductModels.Add(product);
        }
    }

    [RelayCommand]
    void PageAppearing()
    {
        RefreshCollectionView();
    }

    [RelayCommand]
    void PageDisappearing()
    {

    }

    [RelayCommand]
    private async Task UserProductModelSelected(UserProductModel userProductModel)
    {
        // A null argument does nothing.
        if (userProductModel != null)
        {
            // Remove Device
            await _database.DeleteAsync(userProductModel);

            // Remove Product Count
            var productTypeIdQuery = _database.Get<ProductTypeIdCount>();
            // When several count rows share the product type, only the one with the highest Id is
            // decremented. If there is no matching row, no count changes.
            var productTypeIdCountModel =
                productTypeIdQuery
                    .Where(x => x.ProductTypeId == userProductModel.ProductTypeId)
                    .OrderByDescending(x => x.Id)
                    .FirstOrDefault();

            if (productTypeIdCountModel is not null)
            {
                productTypeIdCountModel.Count -= 1;

                await _database.SaveAsync(productTypeIdCountModel);
            }

            // Every device is disconnected, not just the removed one; the collector entry is keyed
            // by the product's Id as a string.
            _bluetoothCollector.DisconnectAllDevices();
            _bluetoothCollector.CleanDevice(userProductModel.Id.ToString());

            await _navigationService.NavigateToAsync("..");

            // Clearing the selection after navigating runs the Changing hook, which resets the
            // removed item's background.
            SelectedUserProductModel = null;
        }

    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }
}
