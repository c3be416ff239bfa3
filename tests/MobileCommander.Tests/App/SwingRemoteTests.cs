/*
 * Drives the baby swing's product page view model against the simulated radio. Each test checks
 * what the user sees and what the simulated swing records. Each test starts the app on that page
 * through TestApp, either unconnected or connected, and then runs the view model's commands. It
 * then compares button text, colors, slider displays and the alerts collected in Page.Alerts with
 * the swing's own fields such as MainSwitch, SwingGear and TimingTime.
 */
using MobileCommander.Maui.Models;
using Microsoft.Maui.Controls;
using Plugin.BLE.Abstractions.Contracts;
using SwingRemote = MobileCommander.Maui.ViewModels.BB702A.ProductPageViewModel;

namespace MobileCommander.Tests.App;

public class SwingRemoteTests
{
    private static Task<(TestApp App, SwingRemote Remote)> OpenRemote() => TestApp.StartOnSwingRemote(connected: false);

    private static Task<(TestApp App, SwingRemote Remote)> ConnectedRemote() => TestApp.StartOnSwingRemote(connected: true);

    [Fact]
    public async Task Connect_finds_the_swing_saves_its_Guid_on_the_product_and_shows_Connected()
    {
        var (app, remote) = await ConnectedRemote();

        Assert.True(remote.IsDeviceConnected);
        // A connect must store the discovered swing's Id as the ProductGuid of the one saved
        // product and play exactly one key sound on the swing.
        Assert.Equal(app.Radio.Swing.Id, app.Database.Get<UserProductModel>()!.Single().ProductGuid);
        Assert.Equal(1, app.Radio.Swing.KeySoundsPlayed);
    }

    [Fact]
    public async Task Connect_with_no_swing_in_range_shows_No_Devices_Found_and_Rescan()
    {
        var (app, remote) = await OpenRemote();
        app.Radio.Swing.InRange = false;
        // With the swing out of range and the scan timeout cut to 100, the scan ends on its
        // timeout quickly. The button then offers Rescan and the saved ProductGuid stays empty.
        app.Radio.Adapter.ScanTimeout = 100;

        await remote.ScanCommand.ExecuteAsync(null);

        Assert.Equal("Rescan", remote.ConnectButtonText);
        Assert.StartsWith("Error: No Devices Found.", Assert.Single(Page.Alerts));
        Assert.Equal(Guid.Empty, app.Database.Get<UserProductModel>()!.Single().ProductGuid);
    }

    [Fact]
    public async Task Connect_with_the_radio_off_asks_to_enable_Bluetooth()
    {
        var (app, remote) = await OpenRemote();
        app.Radio.State = BluetoothState.Off;

        await remote.ScanCommand.ExecuteAsync(null);

        Assert.Equal(["Error: Please enable Bluetooth on your device"], Page.Alerts);
        Assert.Equal("Connect", remote.ConnectButtonText);

        app.Radio.State = BluetoothState.On;   // and turned off as the swing is found
        // The handler turns the radio off during discovery, so the second scan fails after it has
        // begun. Its alert is awaited with Until rather than checked at once, and the button must
        // fall back to Connect.
        app.Radio.Adapter.DeviceDiscovered += (_, _) => app.Radio.State = BluetoothState.Off;
        await remote.ScanCommand.ExecuteAsync(null);
        await TestApp.Until(() => Page.Alerts.Count == 2);
        Assert.Equal("Connect", remote.ConnectButtonText);
    }

    [Fact]
    public async Task Pressing_Connect_while_Connected_disconnects()
    {
        var (app, remote) = await ConnectedRemote();

        // On a connected remote the same scan command disconnects. It sets the button back to
        // Connect and leaves the simulated swing Disconnected.
        await remote.ScanCommand.ExecuteAsync(null);

        Assert.Equal("Connect", remote.ConnectButtonText);
        Assert.False(remote.IsDeviceConnected);
        Assert.Equal(Plugin.BLE.Abstractions.DeviceState.Disconnected, app.Radio.Swing.State);
    }

    [Fact]
    public async Task Power_button_turns_the_swing_on_and_off()
    {
        var (app, remote) = await ConnectedRemote();

        // Each press flips MainSwitch between 1 and 0. The light-mode power button color follows,
        // with one value for on and another for off.
        await remote.TogglePowerCommand.ExecuteAsync(null);
        Assert.Equal(1, app.Radio.Swing.MainSwitch);
        Assert.Equal("#34EB4F", remote.PowerButtonColorLightMode);

        await remote.TogglePowerCommand.ExecuteAsync(null);
        Assert.Equal(0, app.Radio.Swing.MainSwitch);
        Assert.Equal("#DE231D", remote.PowerButtonColorLightMode);
    }

    [Fact]
    public async Task Commands_before_the_swing_is_connected_ask_to_connect_first()
    {
        var (app, remote) = await OpenRemote();

        await remote.TogglePowerCommand.ExecuteAsync(null);
        // While unconnected, both the power press and the gear change of 3 are refused with the
        // same alert. The slider is put back to 0 and the swing's fields stay 0.
        remote.SwingGearSliderValue = 3;
        await remote.SwingGearSliderValueChangedCommand.ExecuteAsync(null);

        Assert.Equal(["Error: Please connect to device first", "Error: Please connect to device first"], Page.Alerts);
        Assert.Equal(0, remote.SwingGearSliderValue);
        Assert.Equal((0, 0), (app.Radio.Swing.MainSwitch, app.Radio.Swing.SwingGear));
    }

    [Fact]
    public async Task Gear_slider_sets_each_gear_once_the_swing_is_on()
    {
        var (app, remote) = await ConnectedRemote();
        // Connected but with the power still off, a gear change is refused with one alert and the
        // gear stays 0.
        remote.SwingGearSliderValue = 2;
        await remote.SwingGearSliderValueChangedCommand.ExecuteAsync(null);
        Assert.Equal("Error: Please turn the device on first!", Assert.Single(Page.Alerts));
        Assert.Equal(0, app.Radio.Swing.SwingGear);

        await remote.TogglePowerCommand.ExecuteAsync(null);
        foreach (int gear in new[] { 1, 5, 0 })
        {
            // The 0.4 offset checks that a fractional slider position lands on a whole gear. For
            // example, 1.4 sends gear 1 and displays "1", and 0.4 gives 0.
            remote.SwingGearSliderValue = gear + 0.4;
            await remote.SwingGearSliderValueChangedCommand.ExecuteAsync(null);
            Assert.Equal(gear, app.Radio.Swing.SwingGear);
            Assert.Equal(gear.ToString(), remote.SwingGearSliderDisplay);
        }
    }

    [Fact]
    public async Task Timer_slider_sets_8_15_and_30_minutes_while_swinging()
    {
        var (app, remote) = await ConnectedRemote();
        await remote.TogglePowerCommand.ExecuteAsync(null);
        // With the power on but the gear at 0, a timer request is refused with one alert until a
        // gear is set.
        remote.SwingTimerSliderValue = 1;
        await remote.SwingTimerSliderValueChangedCommand.ExecuteAsync(null);
        Assert.Equal("Error: Timer cannot be set unless swinging or music has been enabled", Assert.Single(Page.Alerts));

        remote.SwingGearSliderValue = 1;
        await remote.SwingGearSliderValueChangedCommand.ExecuteAsync(null);
        // Slider positions 1, 2, 3 and 0 send 8, 15, 30 and 0 minutes. The display shows the
        // minutes with an m suffix, or Off for 0.
        foreach (var (slider, minutes) in new[] { (1, 8), (2, 15), (3, 30), (0, 0) })
        {
            remote.SwingTimerSliderValue = slider;
            await remote.SwingTimerSliderValueChangedCommand.ExecuteAsync(null);
            Assert.Equal(minutes, app.Radio.Swing.TimingTime);
            Assert.Equal(minutes == 0 ? "Off" : $"{minutes}m", remote.SwingTimerSelectedMinutesDisplay);
        }
    }

    [Fact]
    public async Task Sleep_mode_rocks_at_gear_2_for_15_minutes_and_Normal_mode_stops()
    {
        var (app, remote) = await ConnectedRemote();
        await remote.TogglePowerCommand.ExecuteAsync(null);

        // Sleep mode sets mode 2, gear 2 and a 15-minute timer in one command. Normal mode sets
        // mode 1 and clears gear and timer to 0. Neither raises an alert, and the two mode flags
        // flip together.
        await remote.EnableSleepModeCommand.ExecuteAsync(null);
        Assert.Equal((2, 2, 15), (app.Radio.Swing.OperatingMode, app.Radio.Swing.SwingGear, app.Radio.Swing.TimingTime));
        Assert.True(remote.IsSleepModeEnabled);
        Assert.False(remote.IsNormalModeEnabled);

        await remote.EnableNormalModeCommand.ExecuteAsync(null);
        Assert.Equal((1, 0, 0), (app.Radio.Swing.OperatingMode, app.Radio.Swing.SwingGear, app.Radio.Swing.TimingTime));
        Assert.True(remote.IsNormalModeEnabled);
        Assert.Empty(Page.Alerts);
    }
}
