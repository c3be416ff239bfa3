/*
 * Builds the MAUI app. It registers App as the application, adds the toolkit and
 * local-notification plugins, and registers three fonts under their aliases. It then adds the
 * app's services to the container, each as a singleton, so every consumer receives the same
 * object.
 */
using CommunityToolkit.Maui;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Repositories.DMT4760B;
using MobileCommander.Maui.Services;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using MobileCommander.Services.Settings;
using Plugin.LocalNotification;

namespace MobileCommander.Maui;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseLocalNotification()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("fa-solid-900.ttf", "FaSolid");
                fonts.AddFont("fa-thin-100.ttf", "FaThin");
                fonts.AddFont("WorkSans-Regular.ttf", "WorkSansRegular");
            });

        builder.Services.AddSingleton<INavigationService, NavigationService>();
        builder.Services.AddSingleton<IDialogService, DialogService>();
        builder.Services.AddSingleton<ISettingsService, SettingsService>();
        // This is the existing static instance, so anything the container resolves and any code
        // reading MobileCommanderDatabaseService.Instance share one database.
        builder.Services.AddSingleton<MobileCommanderDatabase>(MobileCommanderDatabaseService.Instance);
        builder.Services.AddSingleton(BluetoothCollector.GetInstance());
        // Both repositories are built here on the same Constants.DatabasePath.
        builder.Services.AddSingleton(new MoodRepository(Constants.DatabasePath));
        builder.Services.AddSingleton(new SymptomRepository(Constants.DatabasePath));

        return builder.Build();
    }
}
