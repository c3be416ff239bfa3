/*
 * Prepares a product for setup by choosing an image for its type and suggesting a device name made
 * from the product's name and a per-type counter stored in the database. The suggestion skips
 * names already used by saved products. The product arrives as a navigation query parameter and
 * must be set before Appearing runs, because every method reads it. Confirming saves the chosen
 * name on the product, raises the counter for its type and goes to the main route, while going
 * back just pops the page.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Models;
using MobileCommander.Services.Navigation;
using MobileCommander.Services.Dialog;
using MobileCommander.Maui.Views.DMT4760B;
using MobileCommander.Maui.Enums;

namespace MobileCommander.Maui.ViewModels.DMT4760B
{
    [QueryProperty(nameof(UserProductModel), nameof(UserProductModel))]
    public partial class CycleSetupPageViewModel : ObservableObject
    {
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly MobileCommanderDatabase _database;

        [ObservableProperty]
        string _deviceIdentifier;
        public UserProductModel UserProductModel { get; set; }

        [ObservableProperty]
        string _mainImage;

        public CycleSetupPageViewModel(INavigationService navigationService,
            IDialogService dialogService,
            MobileCommanderDatabase database)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _database = database;
        }

        [RelayCommand]
        public void Appearing()
        {
            SetMainImage();
            // Only the newest counter row for this product type, the one with the highest Id, is
            // used. With no row, the product name is used unchanged.
            var productTypeIdCount = _database.Get<ProductTypeIdCount>()
                .Where(x => x.ProductTypeId == UserProductModel.ProductTypeId)
                .OrderByDescending(x => x.Id)
                .FirstOrDefault();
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
                // A count of zero keeps the bare name and skips this check. For example, with name
                // Scale and count 2 the suggestion is Scale_2; if a saved product is already named
                // Scale_2, the count goes to 3 and Scale_3 is tried, repeating until no name
                // matches. The raised count is held on the fetched row and is not saved here.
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

        [RelayCommand]
        private async Task GoToMainPage()
        {
            // A blank name skips saving the product and raising the counter, but navigation still
            // happens.
            if (!String.IsNullOrWhiteSpace(DeviceIdentifier))
            {
                UserProductModel.Name = DeviceIdentifier;
                await _database.SaveAsync(UserProductModel);
                await IncrementProductTypeCount(UserProductModel.ProductTypeId);
            }
            // If a newest counter row for the type exists, it is saved again.
            var productTypeIdCount = _database.Get<ProductTypeIdCount>()
            .Where(x => x.ProductTypeId == UserProductModel.ProductTypeId)
            .OrderByDescending(x => x.Id)
            .FirstOrDefault();
            if (productTypeIdCount != null)
            {
                await _database.SaveAsync(productTypeIdCount);
            }
            await _navigationService.NavigateToAsync("//Main", null);
        }
        private async Task IncrementProductTypeCount(ProductTypeId productTypeId)
        {
            // Takes the first matching row in query order. With no row, a new one starts at 1, so
            // later suggestions for that type end in _1.
            var productTypeIdCount = _database.Get<ProductTypeIdCount>().Where(x => x.ProductTypeId == productTypeId).FirstOrDefault();
            if (productTypeIdCount == null)
            {
                productTypeIdCount = new ProductTypeIdCount() { ProductTypeId = productTypeId, Count = 1 };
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
            // Only these two types get an image. Any other type leaves MainImage as it was.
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
}
