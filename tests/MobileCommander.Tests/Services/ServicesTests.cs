/*
 * Checks that on fresh app data the notifications setting starts off. A value set through one
 * SettingsService must be read back by another. DialogService records its alert as "title:
 * message".
 */
using Microsoft.Maui.Controls;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Settings;

namespace MobileCommander.Tests.Services;

public class ServicesTests
{
    [Fact]
    public void Notifications_setting_is_off_at_first_and_persists()
    {
        AppData.Fresh();
        Assert.False(new SettingsService().AreNotificationsEnabled);

        new SettingsService().AreNotificationsEnabled = true;

        Assert.True(new SettingsService().AreNotificationsEnabled);
    }

    [Fact]
    public async Task DialogService_shows_the_alert_on_the_main_page()
    {
        _ = new Application { MainPage = new ContentPage() };
        // Alerts is static and shared across tests, so it is cleared first.
        Page.Alerts.Clear();

        await new DialogService().ShowAlertAsync("Swing not found", "Error", "OK");

        Assert.Equal(["Error: Swing not found"], Page.Alerts);
    }
}
