/*
 * Shows the models for the product category passed in by Shell navigation, and turns the chosen
 * model into a new UserProductModel for the next page. SelectedProduct arrives as a query
 * parameter. On Appearing, its Category decides which built-in model list is appended to
 * ProductModels. ProductModelSelected copies the selected model's fields, sends thermometers to
 * cycle setup and every other type to the edit page, and passes the new object under the key
 * "UserProductModel".
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Models;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using Plugin.LocalNotification;
using System.Collections.ObjectModel;

namespace MobileCommander.Maui.ViewModels;

[QueryProperty(nameof(SelectedProduct), nameof(SelectedProduct))]
public partial class SelectProductModelPageViewModel : ObservableObject
{
    private readonly INavigationService _navigationService;
    private readonly IDialogService _dialogService;
    
    public ObservableCollection<ProductModel> ProductModels { get; set; }

    [ObservableProperty]
    private ProductModel _selectedProductModel;

    [ObservableProperty]
    public Product _selectedProduct;

    [ObservableProperty]
    string _selectedProductCategory;

    // A grand total of 1 items for now
    List<ProductModel> _swings = new()
    {
        new ProductModel()
        {
             Name = "Cozy Baby Swing",
             Description = "This is a baby swing",
             ImageSource = "bb702a.png",
             ProductTypeId = ProductTypeId.BB702A
        }
    };

    /// <summary>
    /// Like _swings, this list keeps the same instances for the life of the view model, which is
    /// what lets Appearing skip items already shown.
    /// </summary>
    List<ProductModel> _thermometers = new()
    {
        new ProductModel()
        {
             Name = "DMT-4760B",
             Description = "This is a fertility thermometer",
             ImageSource = "joytech_thermometer",
             ProductTypeId = ProductTypeId.Thermometer
        }
    };

    private MobileCommanderDatabase _database;

    public SelectProductModelPageViewModel(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
    {
        // Set to an empty Product so Appearing can read Category before any query parameter
        // arrives. A null or unknown category then matches neither branch and leaves the list
        // unchanged.
        _selectedProduct = new Product();

        _navigationService = navigationService;
        _dialogService = dialogService;
        _database = database;

        ProductModels = new ObservableCollection<ProductModel>();
    }

    partial void OnSelectedProductModelChanging(ProductModel oldValue, ProductModel newValue)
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
    void Appearing()
    {
        // Nothing here removes items, so models from a category shown earlier stay in
        // ProductModels when another category is shown.
        SelectedProductCategory = SelectedProduct.Category;

        if (SelectedProductCategory == "Swings")
        {
            foreach(var swing in _swings)
            {
                // The same instances are checked on every appearance, so showing the page again
                // doesn't add duplicates.
                if (!ProductModels.Contains(swing))
                    ProductModels.Add(swing);
            }
        }
        else if (SelectedProductCategory == "Thermometers")
        {
            foreach (var thermometer in _thermometers)
            {
                if (!ProductModels.Contains(thermometer))
                    ProductModels.Add(thermometer);
            }
        }
    }

    [RelayCommand]
    private async Task ProductModelSelected()
    {
        // Needs a current selection, because every field is read from SelectedProductModel without
        // a null check.
        var userProductModel = new UserProductModel()
        {
            ProductId = SelectedProductModel.Id,
            Name = SelectedProductModel.Name,
            Description = SelectedProductModel.Description,
            ImageSource = SelectedProductModel.ImageSource.ToString().Replace("File: ", ""),
            ProductTypeId = SelectedProductModel.ProductTypeId
        };

        Dictionary<string, object> param = new()
        {
            { nameof(UserProductModel), userProductModel }
        };

        // Thermometers go to the cycle setup route, and every other product type goes to the edit
        // page; both get the same parameter.
        if (userProductModel.ProductTypeId == ProductTypeId.Thermometer)
            await _navigationService.NavigateToAsync("//Main/DMT4760B/CycleSetupPage", param);
        else
            await _navigationService.NavigateToAsync("//Main/SelectProduct/SelectProductModel/EditProduct", param);

        // Clearing after navigation runs the Changing hook, which resets the chosen model's
        // background.
        SelectedProductModel = null;
    }

    [RelayCommand]
    private async Task GoBack()
    {
        

        await _navigationService.PopAsync();
    }
}
