/*
 * Prepares a product record for saving. When the page appears it picks an image for the product
 * type and proposes a device name that no saved product uses. On confirm it saves the product
 * under that name, raises the stored count for its type and returns to the main route. The product
 * arrives as a navigation query parameter, so UserProductModel must be set before Appearing runs.
 * Name suffixes come from the ProductTypeIdCount record for the product's type.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Models;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;

namespace MobileCommander.Maui.ViewModels;

[QueryProperty(nameof(UserProductModel), nameof(UserProductModel))]
public partial class EditProductPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly IDialogService _dialogService;
    private readonly MobileCommanderDatabase _database;

    [ObservableProperty]
    string _deviceIdentifier;

    [ObservableProperty]
    string _mainImage;

    public EditProductPageViewModel(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        _dialogService = dialogService;
        _database = database;
    }

    [RelayCommand]
    public void Appearing()
    {
        SetMainImage();

        // Uses the record with the highest Id for this type, and its Count becomes the name
        // suffix.
        var productTypeIdCount = _database.Get<ProductTypeIdCount>().Where(x => x.ProductTypeId == UserProductModel.ProductTypeId).OrderByDescending(x => x.Id).FirstOrDefault();

        if (productTypeIdCount != null)
        {
            if (productTypeIdCount.Count == 0)
            {
                DeviceIdentifier = UserProductModel.Name;
            }
            else if (productTypeIdCount.Count > 0)
            {
                DeviceIdentifier = $"{UserProductModel.Name}_{productTypeIdCount.Count}";
            }

            // Example: Name "Scale" with Count 2 gives "Scale_2". If a saved product already has
            // that name, Count goes to 3 and "Scale_3" is tried, and so on until a free name is
            // found. Only the in-memory Count changes here; nothing is saved.
            if (DeviceIdentifier != UserProductModel.Name)
            {
                var userProductModels = _database.Get<UserProductModel>().Where(x => x.Name == DeviceIdentifier);

                while (userProductModels.Any())
                {
                    productTypeIdCount.Count++;
                    DeviceIdentifier = $"{UserProductModel.Name}_{productTypeIdCount.Count}";
                    userProductModels = _database.Get<UserProductModel>().Where(x => x.Name == DeviceIdentifier);
                }
            }
        }
        else
        {
            DeviceIdentifier = UserProductModel.Name;
        }
    }

    /// <summary>
    /// Filled by the query attribute from the navigation parameter of the same name.
    /// </summary>
    public UserProductModel UserProductModel { get; set; }

    [RelayCommand]
    private async Task GoToMainPage()
    {
        // A blank name skips both saves, but navigation to the main route still happens.
        if (!string.IsNullOrWhiteSpace(DeviceIdentifier))
        {
            UserProductModel.Name = DeviceIdentifier;
            await _database.SaveAsync(UserProductModel);
            await IncrementProductTypeCount(UserProductModel.ProductTypeId);
        }

        // Looks up the highest-Id record for the type again and saves it as loaded.
        var productTypeIdCount = _database.Get<ProductTypeIdCount>().Where(x => x.ProductTypeId == UserProductModel.ProductTypeId).OrderByDescending(x => x.Id).FirstOrDefault();

        if (productTypeIdCount != null)
        {
            await _database.SaveAsync(productTypeIdCount);
        }

        await _navigationService.NavigateToAsync("//Main");
    }

    private async Task IncrementProductTypeCount(ProductTypeId productTypeId)
    {
        // Takes the first matching record with no ordering. With none, a new record starts at 1;
        // otherwise the count grows by one, so 1 becomes 2.
        var productTypeIdCount = _database.Get<ProductTypeIdCount>().Where(x => x.ProductTypeId == productTypeId).FirstOrDefault();

        if (productTypeIdCount == null)
        {
            productTypeIdCount = new ProductTypeIdCount
            {
                ProductTypeId = productTypeId,
                Count = 1
            };
        }
        else
        {
            productTypeIdCount.Count++;
        }

        await _database.SaveAsync(productTypeIdCount);
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }

    private void SetMainImage()
    {
        // Only these two product types have an image; for any other type MainImage keeps its
        // current value.
        if (UserProductModel.ProductTypeId == ProductTypeId.Thermometer)
        {
            MainImage = "joytech_thermometer";
        }
        else if (UserProductModel.ProductTypeId == ProductTypeId.BB702A)
        {
            MainImage = "bb702a.png";
        }
    }
}
