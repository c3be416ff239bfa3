using MobileCommander.Maui;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Maui.Views;
using SwingRemote = MobileCommander.Maui.ViewModels.BB702A.ProductPageViewModel;

namespace MobileCommander.Tests.App;

public class ProductsTests
{
    // My Products + -> Swings and Rockers -> Cozy Baby Swing -> its name -> Submit
    private static async Task<string> AddSwing(TestApp app)
    {
        await app.ViewModel<MainPageViewModel>().GoToAddProductPageCommand.ExecuteAsync(null);
        var categories = app.ViewModel<SelectProductPageViewModel>();
        categories.SelectedProduct = categories.Products.Single(p => p.Name == "Swings and Rockers");
        await categories.ProductSelectedCommand.ExecuteAsync(categories.SelectedProduct);

        var models = app.ViewModel<SelectProductModelPageViewModel>();
        models.AppearingCommand.Execute(null);
        models.SelectedProductModel = models.ProductModels.Single(m => m.Name == "Cozy Baby Swing");
        await models.ProductModelSelectedCommand.ExecuteAsync(null);

        Assert.IsType<EditProductPage>(app.Page);
        var edit = app.ViewModel<EditProductPageViewModel>();
        edit.AppearingCommand.Execute(null);
        string name = edit.DeviceIdentifier;
        await edit.GoToMainPageCommand.ExecuteAsync(null);
        return name;
    }

    [Fact]
    public async Task Adding_two_swings_saves_them_with_unique_names_and_lists_them()
    {
        var app = TestApp.Start();

        Assert.Equal("Cozy Baby Swing", await AddSwing(app));
        Assert.Equal("Cozy Baby Swing_1", await AddSwing(app));

        Assert.IsType<MainPage>(app.Page);
        var main = app.ViewModel<MainPageViewModel>();
        await main.PageAppearingCommand.ExecuteAsync(null);
        Assert.Equal(["Cozy Baby Swing", "Cozy Baby Swing_1"], main.UserProductModels.Select(p => p.Name));
        Assert.All(app.Database.Get<UserProductModel>()!, p => Assert.Equal(ProductTypeId.BB702A, p.ProductTypeId));
        Assert.Equal(2, app.Database.Get<ProductTypeIdCount>()!.Single().Count);
    }

    [Fact]
    public async Task Removing_a_product_deletes_it_lowers_its_type_count_and_goes_back()
    {
        TestApp.Fresh();
        await TestApp.SavedProduct("Swing");
        await TestApp.SavedProduct("Other swing");
        await MobileCommander.Maui.Services.MobileCommanderDatabaseService.Instance.SaveAsync(
            new ProductTypeIdCount { ProductTypeId = ProductTypeId.BB702A, Count = 2 });
        var app = TestApp.Start(fresh: false);

        await app.ViewModel<MainPageViewModel>().GoToRemoveProductPageCommand.ExecuteAsync(null);
        var remove = app.ViewModel<RemoveProductPageViewModel>();
        await remove.UserProductModelSelectedCommand.ExecuteAsync(remove.UserProductModels.Single(p => p.Name == "Swing"));

        Assert.IsType<MainPage>(app.Page);
        Assert.Equal(["Other swing"], app.Database.Get<UserProductModel>()!.Select(p => p.Name));
        Assert.Equal(1, app.Database.Get<ProductTypeIdCount>()!.Single().Count);
    }

    [Fact]
    public async Task Opening_a_swing_gives_its_remote_the_product_and_the_BluetoothCollector()
    {
        var (app, remote) = await TestApp.StartOnSwingRemote(connected: false);

        Assert.IsType<MobileCommander.Maui.BB702A.ProductPage>(app.Page);
        Assert.Equal("Nursery swing", remote.UserProductModel.Name);
        Assert.Equal("Nursery swing Remote", remote.ProductName);
        Assert.Same(app.Services.GetService(typeof(MobileCommander.Maui.Helpers.BluetoothCollector)), remote.BluetoothCollector);
    }
}
