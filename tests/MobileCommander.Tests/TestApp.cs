using System.Reflection;
using CommunityToolkit.Maui.Alerts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using MobileCommander.Maui;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Enums;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.ViewModels;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Services;
using MobileCommander.Services.Navigation;
using Plugin.BLE;
using Plugin.LocalNotification;

using SwingRemote = MobileCommander.Maui.ViewModels.BB702A.ProductPageViewModel;

namespace MobileCommander.Tests;

// Starts the app as example/Host does, on a fresh app-data folder, database, radio and phone
public class TestApp
{
    public IWindow Window { get; }
    public IServiceProvider Services { get; }
    public SimulatedRadio Radio => CrossBluetoothLE.Current;
    public Shell Shell => Shell.Current!;
    public Page Page => Shell.CurrentPage;
    public MobileCommanderDatabase Database => Services.GetRequiredService<MobileCommanderDatabase>();
    public INavigationService Navigation => Services.GetRequiredService<INavigationService>();

    private TestApp(IServiceProvider services, IWindow window)
    {
        Services = services;
        Window = window;
    }

    // The phone's state before the app starts: products saved earlier, a radio with its swing and thermometer
    public static void Fresh()
    {
        AppData.Fresh();
        CrossBluetoothLE.Current.Reset();
        // Clears the collector's private static singleton, so the next app start builds one
        // against the reset radio.
        typeof(BluetoothCollector).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, null);
        // A new database, so products saved by an earlier test do not appear.
        MobileCommanderDatabaseService.Instance = new MobileCommanderDatabase();
        Page.Alerts.Clear();
        Launcher.Opened.Clear();
        Toast.Shown.Clear();
        Permissions.Granted = true;
        LocalNotificationCenter.Current.Enabled = false;
        LocalNotificationCenter.Current.UserDenies = false;
    }

    public static TestApp Start(bool fresh = true)
    {
        if (fresh)
            Fresh();
        var mauiApp = MauiProgram.CreateMauiApp();
        IWindow window = mauiApp.Services.GetRequiredService<IApplication>().CreateWindow(null);
        window.Created();
        return new TestApp(mauiApp.Services, window);
    }

    public T ViewModel<T>() => Assert.IsType<T>(Page.BindingContext);

    public async Task<T> GoTo<T>(string route, IDictionary<string, object>? parameters = null)
    {
        await Navigation.NavigateToAsync(route, parameters!);
        // Unlike ViewModel<T>, this is an unchecked cast: a different view model throws
        // InvalidCastException rather than failing an assertion.
        return (T)Page.BindingContext!;
    }

    // A product saved before the app starts, as one added earlier
    public static async Task<UserProductModel> SavedProduct(string name, ProductTypeId type = ProductTypeId.BB702A)
    {
        var product = new UserProductModel { Name = name, ProductTypeId = type };
        await MobileCommanderDatabaseService.Instance.SaveAsync(product);
        return product;
    }

    // My Products -> select the product: its page, appeared
    public async Task<SwingRemote> OpenSwingRemote(string name)
    {
        var main = ViewModel<MainPageViewModel>();
        await main.UserProductModelSelectedCommand.ExecuteAsync(main.UserProductModels.Single(p => p.Name == name));
        var remote = ViewModel<SwingRemote>();
        // The appearing command is run here as opening the page would run it.
        await remote.AppearingCommand.ExecuteAsync(null);
        return remote;
    }

    // A new app with one swing saved, its remote open, and connected if asked
    public static async Task<(TestApp App, SwingRemote Remote)> StartOnSwingRemote(bool connected)
    {
        // Cleared first so the saved product is the only one; Start then skips clearing so it
        // keeps that product.
        Fresh();
        await SavedProduct("Nursery swing");
        var app = Start(fresh: false);
        var remote = await app.OpenSwingRemote("Nursery swing");
        if (connected)
            await Connect(remote);
        return (app, remote);
    }

    // The remote's Connect button, pressed with the swing in range: it scans, finds and connects
    public static async Task Connect(SwingRemote remote)
    {
        await remote.ScanCommand.ExecuteAsync(null);
        await Until(() => remote.ConnectButtonText == "Connected");
    }

    // Waits for what a fire-and-forget handler (an event, a scan) leaves behind
    public static async Task Until(Func<bool> condition, int milliseconds = 5000)
    {
        // Polls every 20 ms; the default 5000 ms allows at most 250 waits.
        for (int waited = 0; !condition() && waited < milliseconds; waited += 20)
            await Task.Delay(20);
        // Checked once more after the loop, so a timeout fails the test instead of returning
        // quietly.
        Assert.True(condition());
    }
}
