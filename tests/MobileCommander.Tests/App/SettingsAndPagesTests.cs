using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using MobileCommander.Maui;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Services.Settings;
using Plugin.LocalNotification;

namespace MobileCommander.Tests.App;

public class SettingsAndPagesTests
{
    private static async Task<AppSettingsPageViewModel> OpenAppSettings(TestApp app)
    {
        await app.ViewModel<MainPageViewModel>().GoToAppSettingsPageCommand.ExecuteAsync(null);
        Assert.IsType<AppSettingsPage>(app.Page);
        return app.ViewModel<AppSettingsPageViewModel>();
    }

    [Fact]
    public async Task App_settings_notifications_switch_persists_and_asks_permission_only_when_turned_on()
    {
        var app = TestApp.Start();
        var settings = await OpenAppSettings(app);
        Assert.Equal("1.0.0", settings.AppVersion);

        LocalNotificationCenter.Current.UserDenies = true;
        settings.ToggleNotificationsCommand.Execute(new Switch { IsToggled = true });
        Assert.False(settings.AreNotificationsEnabled);
        Assert.False(new SettingsService().AreNotificationsEnabled);
        LocalNotificationCenter.Current.UserDenies = false;

        settings.ToggleNotificationsCommand.Execute(new Switch { IsToggled = true });
        Assert.True(settings.AreNotificationsEnabled);
        Assert.True(new SettingsService().AreNotificationsEnabled);
        Assert.Equal(2, LocalNotificationCenter.Current.PermissionRequests);

        settings.ToggleNotificationsCommand.Execute(new Switch { IsToggled = false });
        Assert.False(new SettingsService().AreNotificationsEnabled);
        Assert.Equal(2, LocalNotificationCenter.Current.PermissionRequests);
    }

    [Fact]
    public async Task App_settings_open_the_five_web_pages_and_the_version_label_opens_the_Error_page()
    {
        var app = TestApp.Start();
        var settings = await OpenAppSettings(app);

        await settings.GoToAccountPageCommand.ExecuteAsync(null);
        await settings.GoToSupportPageCommand.ExecuteAsync(null);
        await settings.GoToProductRegistrationPageCommand.ExecuteAsync(null);
        await settings.GoToAboutPageCommand.ExecuteAsync(null);
        await settings.GoToShopDorsalixPageCommand.ExecuteAsync(null);
        Assert.Equal(["account/login", "pages/contact", "productregistration", "pages/about-us", ""],
            Launcher.Opened.Select(uri => new Uri(uri).PathAndQuery.Split('?')[0].Trim('/')));

        await settings.GoToErrorPageCommand.ExecuteAsync(null);
        Assert.IsType<ErrorPage>(app.Page);
    }

    [Fact]
    public async Task Notifications_page_switch_persists_and_asks_permission_when_turned_on()
    {
        var app = TestApp.Start();
        await (await OpenAppSettings(app)).GoToNotificationsPageCommand.ExecuteAsync(null);
        var notifications = app.ViewModel<NotificationsPageViewModel>();

        notifications.ToggleNotificationsCommand.Execute(new Switch { IsToggled = true });

        Assert.True(notifications.AreNotificationsEnabled);
        Assert.True(new SettingsService().AreNotificationsEnabled);
        Assert.True(await LocalNotificationCenter.Current.AreNotificationsEnabled());
    }

    [Fact]
    public async Task Debug_page_scans_connects_and_shows_the_MAC_reply_in_hex()
    {
        var app = TestApp.Start();
        var debug = await app.GoTo<DebugPageViewModel>("//Main/AppSettings/Debug");
        await debug.ConnectCommand.ExecuteAsync(null);
        await debug.SendMacAddressRequestCommand.ExecuteAsync(null);
        Assert.Equal("Please scan first...", debug.ConnectLabelText);

        var scan = debug.ScanCommand.ExecuteAsync(null);
        await TestApp.Until(() => debug.IsFoundDeviceLabelVisible);
        await debug.ConnectCommand.ExecuteAsync(null);
        await scan;
        await debug.SendMacAddressRequestCommand.ExecuteAsync(null);

        Assert.Equal("Connected!", debug.ConnectLabelText);
        Assert.StartsWith("55-01-01-05-06-A4-C1-38-0B-70-2A-", debug.MacAddressRequestResponseText);
    }

    [Fact]
    public async Task Error_page_lists_the_saved_errors()
    {
        TestApp.Fresh();
        await MobileCommander.Maui.Services.MobileCommanderDatabaseService.Instance.SaveAsync(new AppError { ErrorMessage = "Play failed" });
        await MobileCommander.Maui.Services.MobileCommanderDatabaseService.Instance.SaveAsync(new AppError { ErrorMessage = "Scan failed" });
        var app = TestApp.Start(fresh: false);

        var errors = await app.GoTo<ErrorPageViewModel>("//Main/AppSettings/ErrorPage");

        Assert.Equal(["Play failed", "Scan failed"], errors.ErrorMessages.Select(e => e.ErrorMessage));

        var announced = new List<string?>();
        errors.PropertyChanged += (_, e) => announced.Add(e.PropertyName);
        await errors.ClearErrorsCommand.ExecuteAsync(null);
        Assert.Equal([nameof(errors.ErrorMessages)], announced);
        Assert.Empty(errors.ErrorMessages);
        Assert.Empty(app.Database.Get<AppError>()!);
    }

    [Fact]
    public async Task Support_leads_to_Email_support_and_Account_login_to_Sign_up()
    {
        var app = TestApp.Start();

        await (await app.GoTo<SupportPageViewModel>("//Main/AppSettings/Support")).GoToEmailSupportPageCommand.ExecuteAsync(null);
        Assert.IsType<EmailSupportPage>(app.Page);
        Assert.Equal(1, app.Page.Opacity);

        await (await app.GoTo<AccountLoginPageViewModel>("//Main/AppSettings/AccountLogin")).GoToAccountSignUpPageCommand.ExecuteAsync(null);
        Assert.IsType<AccountSignUpPage>(app.Page);
    }

    [Theory]
    [InlineData("//Main/AppSettings")]
    [InlineData("//Main/AppSettings/Appearance")]
    [InlineData("//Main/AppSettings/ProductRegistration")]
    [InlineData("//Main/AppSettings/Support")]
    [InlineData("//Main/AppSettings/AccountLogin/AccountSignUp")]
    [InlineData("//Main/AppSettings/Notifications")]
    [InlineData("//Main/AppSettings/Debug")]
    [InlineData("//Main/AppSettings/ErrorPage")]
    [InlineData("//Main/SelectProduct/SelectProductModel")]
    [InlineData("//Main/AppSettings/EmailSupport")]
    // pushed on the page below, so that a second pop would show
    [InlineData("Main/SelectProduct")]
    [InlineData("Main/DMT4760B/CycleSetupPage")]
    [InlineData("Main/DMT4760B/ProductPage")]
    [InlineData("Main/BB702A/MusicPage")]
    public async Task GoBack_and_the_back_button_each_pop_one_page(string route)
    {
        var app = TestApp.Start();
        await app.Navigation.NavigateToAsync("//Main/AppSettings");
        await app.Navigation.NavigateToAsync(route);
        Page page = app.Page;
        int depth = app.Shell.NavigationStack.Count;

        var goBack = (CommunityToolkit.Mvvm.Input.IAsyncRelayCommand)page.BindingContext!.GetType().GetProperty("GoBackCommand")!.GetValue(page.BindingContext)!;
        await goBack.ExecuteAsync(null);
        Assert.Equal(depth - 1, app.Shell.NavigationStack.Count);

        await app.Navigation.NavigateToAsync(route);
        app.Page.SendBackButtonPressed();
        Assert.Equal(depth - 1, app.Shell.NavigationStack.Count);
    }
}
