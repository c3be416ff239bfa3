/*
 * Starts the app through TestApp and checks what it first shows and where it can go. Products
 * saved to the SQLite store before start-up must be listed on My Products in the order saved.
 * Every registered Shell route must open a page that has a binding context of its own.
 */
using MobileCommander.Maui;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.Services;
using MobileCommander.Maui.ViewModels;

namespace MobileCommander.Tests.App;

public class StartTests
{
    [Fact]
    public async Task App_opens_on_My_Products_with_the_products_saved_in_SQLite()
    {
        TestApp.Fresh();
        // The products are saved before the app starts, and Start is given fresh: false, so the
        // main page's first load is what must list them.
        await MobileCommanderDatabaseService.Instance.SaveAsync(new UserProductModel { Name = "Nursery swing", ProductTypeId = ProductTypeId.BB702A });
        await MobileCommanderDatabaseService.Instance.SaveAsync(new UserProductModel { Name = "Thermometer", ProductTypeId = ProductTypeId.Thermometer });

        var app = TestApp.Start(fresh: false);

        Assert.IsType<MainPage>(app.Page);
        Assert.Equal("My Products", app.Page.Title);
        Assert.Equal(["Nursery swing", "Thermometer"], app.ViewModel<MainPageViewModel>().UserProductModels.Select(p => p.Name));
    }

    [Theory]
    [InlineData("Main/AppSettings")]
    [InlineData("Main/AppSettings/AccountLogin")]
    [InlineData("Main/AppSettings/AccountLogin/AccountSignUp")]
    [InlineData("Main/AppSettings/Appearance")]
    [InlineData("Main/AppSettings/Debug")]
    [InlineData("Main/AppSettings/EmailSupport")]
    [InlineData("Main/AppSettings/ErrorPage")]
    [InlineData("Main/AppSettings/Notifications")]
    [InlineData("Main/AppSettings/ProductRegistration")]
    [InlineData("Main/AppSettings/Support")]
    [InlineData("Main/RemoveProduct")]
    [InlineData("Main/SelectProduct")]
    [InlineData("Main/SelectProduct/SelectProductModel")]
    [InlineData("Main/SelectProduct/SelectProductModel/EditProduct")]
    [InlineData("Main/BB702A/ProductPage")]
    [InlineData("Main/BB702A/MusicPage")]
    [InlineData("Main/DMT4760B/ProductPage")]
    [InlineData("Main/DMT4760B/CalendarPage")]
    [InlineData("Main/DMT4760B/ChartPage")]
    [InlineData("Main/DMT4760B/CycleSetupPage")]
    [InlineData("Main/DMT4760B/AddCalendarEventPage")]
    public async Task Every_registered_page_can_be_navigated_to(string route)
    {
        var app = TestApp.Start();

        // Each route is made absolute with a leading // before navigating. The new page must have
        // a binding context and must not be the root of the navigation stack, so a route that only
        // leaves the main page showing fails.
        await app.Navigation.NavigateToAsync("//" + route);

        Assert.NotNull(app.Page.BindingContext);
        Assert.NotSame(app.Shell.NavigationStack[0], app.Page);
    }
}
