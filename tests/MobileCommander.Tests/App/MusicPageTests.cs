using Microsoft.Maui.Controls;
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.BB702A;
using MobileCommander.Maui.ViewModels.BB702A;

namespace MobileCommander.Tests.App;

public class MusicPageTests
{
    // The swing remote, connected, then its Music button
    private static async Task<(TestApp App, MusicPageViewModel Music, BB702ABluetoothDevice Swing)> OpenMusicPage(
        Func<BB702ABluetoothDevice, Task>? beforehand = null)
    {
        var (app, remote) = await TestApp.StartOnSwingRemote(connected: true);
        var swing = (BB702ABluetoothDevice)remote.Device;
        if (beforehand != null)
            await beforehand(swing);

        await remote.GoToMusicPageCommand.ExecuteAsync(null);
        Assert.IsType<MusicPage>(app.Page);
        var music = app.ViewModel<MusicPageViewModel>();
        await music.AppearingCommand.ExecuteAsync(null);
        return (app, music, swing);
    }

    [Fact]
    public async Task Appearing_shows_the_swings_power_input_mode_play_state_and_volume()
    {
        var (_, music, _) = await OpenMusicPage(async swing =>
        {
            await swing.ConfigureMainSwitch(MainSwitchStatus.On);
            await swing.ConfigureAudioInputMode(AudioInputMode.USB);
            await swing.ConfigureAudioPlaybackControl(AudioPlaybackControl.StartPlaying);
            await swing.ConfigureAudioVolumeControl(AudioVolumeControl.SeventhGear);
        });

        Assert.Equal("Nursery swing Music Player", music.ProductName);
        Assert.Equal("#34EB4F", music.PowerButtonColorLightMode);
        Assert.Equal(("#1D8ADE", "#5d5c5b", "#5d5c5b"), (music.USBModeButtonColor, music.LocalModeButtonColor, music.MobilePhoneModeButtonColor));
        Assert.Equal("\ue90f", music.PlayPauseControlGlyph);
        Assert.Equal(7, music.AudioVolumeSliderValue);
    }

    [Fact]
    public async Task Play_starts_and_pauses_the_music()
    {
        var (app, music, _) = await OpenMusicPage();

        await music.PlayCommand.ExecuteAsync(null);
        Assert.Equal(1, app.Radio.Swing.PlaybackState);
        Assert.Equal("\ue90f", music.PlayPauseControlGlyph);

        await music.PlayCommand.ExecuteAsync(null);
        Assert.Equal(0, app.Radio.Swing.PlaybackState);
        Assert.Equal("\ue910", music.PlayPauseControlGlyph);
    }

    [Fact]
    public async Task Previous_and_next_change_the_track_and_the_slider_sets_the_volume()
    {
        var (app, music, _) = await OpenMusicPage();

        await music.NextTrackCommand.ExecuteAsync(null);
        await music.NextTrackCommand.ExecuteAsync(null);
        await music.PreviousTrackCommand.ExecuteAsync(null);
        music.AudioVolumeSliderValue = 3.7;
        await music.AudioVolumeSliderValueChangedCommand.ExecuteAsync(null);

        Assert.Equal(2, app.Radio.Swing.TrackNumber);
        Assert.Equal(3, app.Radio.Swing.Volume);
    }

    [Fact]
    public async Task Input_buttons_switch_the_swing_to_Local_USB_and_Mobile()
    {
        var (app, music, _) = await OpenMusicPage();

        await music.SetUSBModeCommand.ExecuteAsync(null);
        Assert.Equal((1, "#1D8ADE"), (app.Radio.Swing.AudioInputMode, music.USBModeButtonColor));
        await music.SetMobilePhoneModeCommand.ExecuteAsync(null);
        Assert.Equal((2, "#1D8ADE", "#5d5c5b"), (app.Radio.Swing.AudioInputMode, music.MobilePhoneModeButtonColor, music.USBModeButtonColor));
        await music.SetLocalModeCommand.ExecuteAsync(null);
        Assert.Equal((0, "#1D8ADE", "#5d5c5b"), (app.Radio.Swing.AudioInputMode, music.LocalModeButtonColor, music.MobilePhoneModeButtonColor));
    }

    [Fact]
    public async Task Repeat_cycles_list_single_random_and_Playlist_sets_list_loop()
    {
        var (app, music, _) = await OpenMusicPage();

        foreach (var (mode, glyph, color) in new[] { (1, "\ue913", "#DE231D"), (0, "\ue914", "#DE231D"), (2, "\ue913", "#5d5c5b"), (1, "\ue913", "#DE231D") })
        {
            await music.RepeatCommand.ExecuteAsync(null);
            Assert.Equal((mode, glyph, color), (app.Radio.Swing.PlaybackMode, music.LoopModeGlyph, music.LoopModeColor));
        }

        await music.RepeatCommand.ExecuteAsync(null);
        await music.PlaylistCommand.ExecuteAsync(null);
        Assert.Equal((1, "\ue913", "#DE231D"), (app.Radio.Swing.PlaybackMode, music.LoopModeGlyph, music.LoopModeColor));
    }

    [Fact]
    public async Task Power_on_the_music_page_turns_the_swing_on_in_local_mode_and_Remote_goes_back()
    {
        var (app, music, _) = await OpenMusicPage();
        await music.SetUSBModeCommand.ExecuteAsync(null);

        await music.TogglePowerCommand.ExecuteAsync(null);
        Assert.Equal((1, 0), (app.Radio.Swing.MainSwitch, app.Radio.Swing.AudioInputMode));

        await music.GoToProductPageCommand.ExecuteAsync(null);
        Assert.IsType<ProductPage>(app.Page);
        Assert.Empty(Page.Alerts);
    }
}
