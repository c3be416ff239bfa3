/*
 * Tests the Bluetooth device layer directly against the simulated radio that
 * CrossBluetoothLE.Current returns. It covers scanning, connecting, the swing's commands and
 * status replies, and the thermometer's temperature decoding. All tests share that one radio, and
 * the assembly attribute turns off parallel test runs so no two tests change it at once.
 * ConnectedSwing wraps the simulated swing in its device class and connects it before commands are
 * sent.
 */
using MobileCommander.Devices;
using MobileCommander.Devices.BB702A;
using MobileCommander.Devices.DMT4760B;
using Plugin.BLE;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MobileCommander.Tests.Devices;

public class DeviceLayerTests
{
    /// <summary>
    /// xUnit builds a new instance of this class for each test, so the constructor's Reset runs
    /// before every test on the shared radio.
    /// </summary>
    private readonly SimulatedRadio _radio = CrossBluetoothLE.Current;

    public DeviceLayerTests()
    {
        _radio.Reset();
    }

    private async Task<BB702ABluetoothDevice> ConnectedSwing()
    {
        var swing = new BB702ABluetoothDevice(_radio.Swing);
        await swing.Connect();
        return swing;
    }

    [Fact]
    public async Task Scanner_finds_the_swing_by_every_scan_and_GetDevice_picks_it_by_name()
    {
        var found = new List<string>();
        var scanner = new BluetoothScanner();
        // The handler records whether the scanner still says it is scanning, then stops the scan,
        // so each of the three scans ends at its first discovery. The three scans look by expected
        // name, by Id and by service Id.
        scanner.DeviceDiscovered += async (_, args) => { found.Add(args.Device.Name + (scanner.IsScanning ? "" : " (not scanning)")); await scanner.StopScan(); };

        await scanner.ScanSpecific(BB702ABluetoothDevice.GetExpectedDeviceName());
        await scanner.ScanSpecific(_radio.Swing.Id);
        await scanner.Scan([SimulatedPeripheral.ServiceId]);

        Assert.Equal(["Dorsalix Baby Swing-BLE", "Dorsalix Baby Swing-BLE", "Dorsalix Baby Swing-BLE"], found);
        Assert.Single(scanner.Devices);   // found three times, one entry
        // GetDevice matches on the device name and returns null for a name it has not seen.
        Assert.Equal(_radio.Swing.Id, scanner.GetDevice("Dorsalix Baby Swing-BLE")!.Id);
        Assert.Null(scanner.GetDevice("Another swing"));
    }

    [Fact]
    public async Task A_scan_that_finds_nothing_raises_ScanTimeoutElapsed()
    {
        _radio.Swing.InRange = false;
        var scanner = new BluetoothScanner();
        // With the swing out of range and the timeout cut to 100, the scan must end through
        // ScanTimeoutElapsed and never raise DeviceDiscovered.
        scanner.Adapter.ScanTimeout = 100;
        bool timedOut = false, discovered = false;
        scanner.ScanTimeoutElapsed += (_, _) => timedOut = true;
        scanner.DeviceDiscovered += (_, _) => { discovered = true; return Task.CompletedTask; };

        await scanner.ScanSpecific(BB702ABluetoothDevice.GetExpectedDeviceName());

        Assert.True(timedOut);
        Assert.False(discovered);
    }

    [Fact]
    public async Task Connect_Disconnect_and_Reconnect_raise_their_events_and_a_connected_device_is_paired()
    {
        var events = new List<string>();
        var swing = new BB702ABluetoothDevice(_radio.Swing);
        swing.DeviceConnected += () => events.Add("connected");
        swing.DeviceDisconnected += () => events.Add("disconnected");
        var thermometer = new DMT4760BBluetoothDevice(_radio.Thermometer);
        thermometer.DeviceConnected += () => events.Add("thermometer connected");
        thermometer.DeviceDisconnected += () => events.Add("thermometer disconnected");
        // A second wrapper over the same peripheral is disposed before any connect. Its handler
        // must never fire, so the expected list holds only the first swing's events and none from
        // the unconnected thermometer.
        var released = new BB702ABluetoothDevice(_radio.Swing);
        released.DeviceConnected += () => events.Add("released device connected");
        released.Dispose();

        await swing.Connect();
        Assert.True(swing.IsConnected);
        Assert.Equal([_radio.Swing], new BluetoothScanner().GetConnectedOrPairedDevices());
        await swing.Disconnect();
        Assert.False(swing.IsConnected);
        await swing.Reconnect();

        Assert.True(swing.IsConnected);
        Assert.Equal(["connected", "disconnected", "connected"], events);
        // An unknown service Guid gives null. GetServices runs twice, yet KnownServices holds one
        // entry.
        Assert.Null(await swing.GetServiceByGuid(Guid.NewGuid()));
        await swing.GetServices();
        Assert.Single(await swing.GetServices());
        Assert.Single(swing.KnownServices);
    }

    [Fact]
    public async Task Connecting_to_a_swing_out_of_range_raises_DeviceConnectionException()
    {
        _radio.Swing.InRange = false;
        var swing = new BB702ABluetoothDevice(_radio.Swing);
        bool failed = false;
        // An out-of-range connect reports failure through DeviceConnectionException; Connect
        // itself is awaited without a catch.
        swing.DeviceConnectionException += () => failed = true;

        await swing.Connect();

        Assert.True(failed);
        Assert.False(swing.IsConnected);
    }

    [Fact]
    public async Task QueryBLESynchronizationStatus_reads_back_what_was_configured()
    {
        var swing = await ConnectedSwing();

        await swing.ConfigureMainSwitch(MainSwitchStatus.On);
        await swing.ConfigureRockingChairOperatingMode(OperatingMode.Sleep);
        await swing.ConfigureSwingGear(3);
        await swing.ConfigureTimingTime(300);
        await swing.ConfigureSwingState(SwingSwitchStatus.On);
        _radio.Swing.ShortStatusReplies = 1;   // a 6-byte reply is asked again
        await swing.QueryBLESynchronizationStatus();

        var status = swing.BLESynchronizationStatus;
        Assert.Equal(MainSwitchStatus.On, status.MainSwitchStatus);
        Assert.Equal(OperatingMode.Sleep, status.OperatingMode);
        Assert.Equal(SwingGearStatus.ThirdGear, status.SwingGearStatus);
        Assert.Equal(300, status.TimingTime);
        Assert.Equal(300, status.CountdownTimeRemaining);
        Assert.Equal(SwingSwitchStatus.On, status.SwingSwitchStatus);

        await swing.ConfigureRockingChairOperatingMode(OperatingMode.Normal);
        await swing.QueryBLESynchronizationStatus();
        Assert.Equal(OperatingMode.Normal, swing.BLESynchronizationStatus.OperatingMode);

        // a second 6-byte reply is no status: it is not read as one, nor asked for without end
        _radio.Swing.ShortStatusReplies = 2;
        // After the failure the earlier status stays in place, so the gear still reads third.
        await Assert.ThrowsAsync<FormatException>(swing.QueryBLESynchronizationStatus);
        Assert.Equal(SwingGearStatus.ThirdGear, swing.BLESynchronizationStatus.SwingGearStatus);
    }

    [Fact]
    public async Task QueryBluetoothMusicSynchronizationStatus_reads_back_what_was_configured()
    {
        var swing = await ConnectedSwing();

        await swing.ConfigureAudioInputMode(AudioInputMode.USB);
        await swing.ConfigureAudioPlaybackMode(AudioPlaybackMode.RandomPlay);
        await swing.ConfigureAudioPlaybackControl(AudioPlaybackControl.StartPlaying);
        // Twelve NextSong presses and one PreviousSong make eleven steps forward, and the status
        // must then report track 12.
        for (int i = 0; i < 12; i++)
            await swing.ConfigureAudioPlaybackControl(AudioPlaybackControl.NextSong);
        await swing.ConfigureAudioPlaybackControl(AudioPlaybackControl.PreviousSong);
        // The Bluetooth status is set on the simulated swing itself and must read back as
        // Connected.
        _radio.Swing.ClassicBluetoothStatus = 1;
        await swing.ConfigureAudioVolumeControl(AudioVolumeControl.EighthGear);
        await swing.QueryBluetoothMusicSynchronizationStatus();

        var status = swing.BluetoothMusicSynchronizationStatus;
        Assert.Equal(AudioInputMode.USB, status.AudioInputMode);
        Assert.Equal(AudioPlaybackMode.RandomPlay, status.PlaybackMode);
        Assert.Equal(CurrentMusicPlaybackState.Playing, status.CurrentMusicPlaybackState);
        Assert.Equal(12, status.AudioTrackNumber);
        Assert.Equal(ClassicBluetoothStatus.Connected, status.ClassicBluetoothStatus);
        Assert.Equal(AudioVolumeControl.EighthGear, status.VolumeRange);

        // TemporaryPlayback must leave the reported playback state as Stopped.
        await swing.ConfigureAudioPlaybackControl(AudioPlaybackControl.TemporaryPlayback);
        await swing.QueryBluetoothMusicSynchronizationStatus();
        Assert.Equal(CurrentMusicPlaybackState.Stopped, swing.BluetoothMusicSynchronizationStatus.CurrentMusicPlaybackState);
    }

    [Fact]
    public async Task Mac_address_firmware_version_playing_filename_and_key_sound()
    {
        var swing = await ConnectedSwing();
        int notifications = 0;
        swing.DeviceNotificationReceived += _ => notifications++;

        Assert.Equal("A4C1380B702A", await swing.RequestMacAddress());
        Assert.Equal(1, notifications);
        Assert.Equal("01-07", await swing.GetCurrentFirmwareVersion());
        Assert.Equal("lullaby.mp3", await swing.GetCurrentPlayingFilename());
        await swing.PlayKeySound();
        Assert.Equal(1, _radio.Swing.KeySoundsPlayed);

        _radio.Swing.InRange = false;   // no reply
        // With no reply, RequestMacAddress returns an empty string instead of throwing, while
        // PlayKeySound reports the failure through DeviceUnknownException.
        Assert.Equal("", await swing.RequestMacAddress());
        bool failed = false;
        swing.DeviceUnknownException += () => failed = true;
        await swing.PlayKeySound();
        Assert.True(failed);

        _radio.Swing.InRange = true;    // the failed request left no updates running
        notifications = 0;
        // Back in range, one request must raise exactly one notification; any handler still
        // counting from the failed request would make it more.
        await swing.RequestMacAddress();
        Assert.Equal(1, notifications);
    }

    [Fact]
    public async Task WaitForUpdatePacketized_collects_each_packet_once_however_fast_they_come()
    {
        var swing = await ConnectedSwing();
        _radio.Swing.PlayingFilename = "rock-a-bye baby on the tree top.mp3";   // five packets
        var service = await swing.GetServiceByGuid(swing.ServiceGuid);
        var notify = await swing.GetCharacteristicByGuid(service, swing.NotifyCharacteristicGuid);
        var write = await swing.GetCharacteristicByGuid(service, swing.WriteCharacteristicGuid);

        await notify.StartUpdates();
        // Updates start before the request is written. By the assertions, byte 3 of the five
        // collected packets reads 1, 2, 2, 2, 4, and bytes 5 onward joined in order equal the
        // filename as UTF-16.
        await write.Write([0x55, 0xE0, 0x04, 0x00, 0xE4]);
        var packets = await notify.WaitForUpdatePacketized(3, 1, 2, 4);

        Assert.Equal([1, 2, 2, 2, 4], packets.Select(p => p[3]));
        Assert.Equal(System.Text.Encoding.Unicode.GetBytes(_radio.Swing.PlayingFilename), packets.SelectMany(p => p[5..]));
    }

    [Fact]
    public async Task Thermometer_reads_its_temperature_in_Celsius_and_Fahrenheit()
    {
        _radio.Thermometer.Temperature = 36.65;
        var thermometer = new DMT4760BBluetoothDevice(_radio.Thermometer);
        await thermometer.Connect();

        // The reading is in Celsius by default, and true converts it to Fahrenheit. Both values
        // are compared to two decimals.
        Assert.Equal(36.65f, await thermometer.GetTemperatureReading(), 2);
        Assert.Equal(97.97f, await thermometer.GetTemperatureReading(true), 2);
    }

    [Theory]
    [InlineData(0.0, 0.0f)]         // all bytes zero: the device's "no reading"
    [InlineData(163.83, 163.83f)]   // every one of the 14 bits set
    [InlineData(2.56, 2.56f)]       // the high byte's lowest bit
    public async Task Temperature_is_fourteen_bits_of_hundredths(double celsius, float expected)
    {
        _radio.Thermometer.Temperature = celsius;
        var thermometer = new DMT4760BBluetoothDevice(_radio.Thermometer);
        await thermometer.Connect();

        // The reading is hundredths of a degree. 163.83 is 16383 hundredths, the largest 14-bit
        // value, and 2.56 is 256 hundredths, bit 8.
        Assert.Equal(expected, await thermometer.GetTemperatureReading(), 2);
    }

    // The simulated swing takes a command only when its check byte is the sum of the bytes after 0x55
    [Theory]
    [InlineData(8)]
    [InlineData(300)]     // a high byte, and a check byte that wraps past 0xFF
    public async Task Timing_time_is_sent_high_byte_first_with_its_check_byte(ushort minutes)
    {
        // 300 is 0x012C, so it has a high byte 0x01 and a low byte 0x2C, while 8 fits in the low
        // byte alone. TimingTime reads back the minutes only if the byte order and check byte are
        // right.
        var swing = await ConnectedSwing();

        await swing.ConfigureTimingTime(minutes);

        Assert.Equal(minutes, _radio.Swing.TimingTime);
    }

    [Fact]
    public void Status_parsers_read_each_field_at_its_place()
    {
        // The expected tuples give what each parser property must read from these packets.
        // TimingTime is 271 and CountdownTimeRemaining is 270, so the two fields cannot be read
        // from the same place.
        var ble = new BLESynchronizationStatus([0x55, 0xF1, 0x01, 0x05, 0x08, 0x01, 0x02, 0x05, 0x01, 0x0F, 0x01, 0x0E, 0x01, 0x00]);
        var music = new BluetoothMusicSynchronizationStatus([0x55, 0x11, 0x01, 0x05, 0x08, 0x01, 0x02, 0x00, 0x09, 0x00, 0x1A, 0x01, 0x01, 0x00]);

        Assert.Equal((MainSwitchStatus.On, OperatingMode.Sleep, SwingGearStatus.FifthGear, (ushort)271, (ushort)270, SwingSwitchStatus.On),
            (ble.MainSwitchStatus, ble.OperatingMode, ble.SwingGearStatus, ble.TimingTime, ble.CountdownTimeRemaining, ble.SwingSwitchStatus));
        Assert.Equal((CurrentMusicPlaybackState.Playing, AudioInputMode.MobilePhone, AudioPlaybackMode.SingleLoop, AudioVolumeControl.NinthGear,
                (ushort)26, ClassicBluetoothStatus.Connected, UsbOnlineStatus.Offline),
            (music.CurrentMusicPlaybackState, music.AudioInputMode, music.PlaybackMode, music.VolumeRange,
                music.AudioTrackNumber, music.ClassicBluetoothStatus, music.UsbOnlineStatus));
        // a short packet is no status
        Assert.Throws<FormatException>(() => new BluetoothMusicSynchronizationStatus([0x55, 0x11, 0x01, 0x05, 0x00, 0x16]));
        // Six-byte packets, like the short reply in the status query test, must make either
        // constructor throw FormatException.
        Assert.Throws<FormatException>(() => new BLESynchronizationStatus([0x55, 0xF1, 0x01, 0x05, 0x00, 0xF6]));
    }
}
