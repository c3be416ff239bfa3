using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Plugin.BLE.Abstractions;

namespace MobileCommander.Tests.App;

public class LifecycleTests
{
    [Fact]
    public async Task Closing_the_window_disconnects_every_device()
    {
        var (app, _) = await TestApp.StartOnSwingRemote(connected: true);
        Assert.Equal(DeviceState.Connected, app.Radio.Swing.State);

        app.Window.Destroying();

        await TestApp.Until(() => app.Radio.Swing.State == DeviceState.Disconnected);
    }

    [Fact]
    public async Task Resuming_shows_the_deprecation_notice()
    {
        var app = TestApp.Start();

        app.Window.Resumed();

        await TestApp.Until(() => Page.Alerts.Count == 1);
        Assert.StartsWith("Important Update: This app will no longer be supported", Page.Alerts[0]);
        Assert.Empty(Launcher.Opened);
    }
}
