/*
 * Shows two fixed product categories, and when one is selected, navigates to the model-selection
 * page with that Product as a navigation parameter. Selecting an item runs
 * OnSelectedProductChanging, which recolors the old and new selections. Then GoToAddProductPage
 * passes SelectedProduct on and clears it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Models;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using System.Collections.ObjectModel;

namespace MobileCommander.Maui.ViewModels;

public partial class SelectProductPageViewModel : ObservableObject
{
    private readonly MobileCommanderDatabase _database;
    private readonly INavigationService _navigationService;

    public ObservableCollection<Product> Products { get; set; }

    [ObservableProperty]
    private Product _selectedProduct;

    public SelectProductPageViewModel(INavigationService navigationService, MobileCommanderDatabase database)
    {
        _navigationService = navigationService;
        _database = database;

        // Each Category string must equal a value the model page's Appearing compares against
        // ("Swings" or "Thermometers"), or that page shows no models.
        Products = new ObservableCollection<Product>()
        {
            new Product()
            {
                Name = "Swings and Rockers",
                Category = "Swings",
                Description = "This is a baby swing",
                ImageSource = "bb702a.png"
            },
            new Product()
            {
                Name = "Thermometers",
                Category = "Thermometers",
                Description = "This is a fertility thermometer",
                ImageSource = "joytech_thermometer"
            }
        };
    }

    partial void OnSelectedProductChanging(Product oldValue, Product newValue)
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

    [RelayCommand]
    private async Task ProductSelected(Product product)
    {
        // The argument isn't used; this relies on the binding having already set SelectedProduct.
        await GoToAddProductPage();
    }

    [RelayCommand]
    private async Task GoToAddProductPage()
    {
        if(SelectedProduct != null)
        {
            // The key nameof(SelectedProduct) matches the QueryProperty name on
            // SelectProductModelPageViewModel, which is how the Product reaches that page.
            Dictionary<string, object> param = new()
            {
                { nameof(SelectedProduct), SelectedProduct }
            };

            await _navigationService.NavigateToAsync($"//Main/SelectProduct/SelectProductModel", param);
        }

        // Cleared whether or not navigation happened, which removes the highlight through the
        // Changing hook.
        SelectedProduct = null;
    }

    [RelayCommand]
    private async Task GoBack()
    {
        await _navigationService.PopAsync();
    }

}
