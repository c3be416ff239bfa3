/*
 * Backs a music player page for a BB702A Bluetooth device: the page binds to generated observable
 * properties for glyphs, colors, slider value and product name, and invokes generated commands for
 * appearing, track, mode, loop, playlist, play, volume and navigation actions. Several commands
 * hand the whole view model to separate command objects. The others cast the base Device to
 * BB702ABluetoothDevice and send playback or volume settings directly. Play, volume and the
 * power-button update query device status first, log query failures, and go on with whatever
 * status the device object already holds.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.Database;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models;
using MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands;
using MobileCommander.Maui.Services;
using MobileCommander.Services.Dialog;
using MobileCommander.Services.Navigation;
using SQLite;
using System.Diagnostics.CodeAnalysis;

namespace MobileCommander.Maui.ViewModels.BB702A
{
    /// <summary>
    /// Represents the view model for the music page.
    /// </summary>
    public partial class MusicPageViewModel : BasePageViewModel
    {
        #region Instance Fields
        /// <summary>
        /// Only Play uses it, saving an AppError when its outer try block catches an exception.
        /// </summary>
        private MobileCommanderDatabase _database = MobileCommanderDatabaseService.Instance;

        /// <summary>
        /// Each [ObservableProperty] field gets a generated public property with change
        /// notification, for example PlayPauseControlGlyph here, which Play updates through
        /// SetPlayPauseControlGlyph.
        /// </summary>
        [ObservableProperty]
        private string _playPauseControlGlyph;

        [ObservableProperty]
        private string _loopModeGlyph;

        [ObservableProperty]
        private string _loopModeColor;

        [ObservableProperty]
        private double _audioVolumeSliderValue;

        /// <summary>
        /// The generated property is named USBModeButtonColor, from stripping the underscore and
        /// capitalizing the first letter.
        /// </summary>
        [ObservableProperty]
        private string _uSBModeButtonColor;

        [ObservableProperty]
        private string _mobilePhoneModeButtonColor;

        [ObservableProperty]
        private string _localModeButtonColor;

        /// <summary>
        /// Set by UpdatePowerButtonStatus from the main switch status as a hex color string, and
        /// left unchanged when that status is neither On nor Off.
        /// </summary>
        [ObservableProperty]
        private string _powerButtonColor;

        [ObservableProperty]
        private string _productName;
        #endregion

        #region Auto-Properties
        public Task AdjustVolume { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// All dependencies go to the base class, and this constructor adds no setup of its own.
        /// </summary>
        public MusicPageViewModel(INavigationService navigationService, IDialogService dialogService, MobileCommanderDatabase database)
            : base(navigationService, dialogService, database) {
        }
        #endregion

        #region Methods
        public override async Task RefreshControlsAsync() {
        }
        public override void SetToNormalAppearance() {
        }

        /// <summary>
        /// [RelayCommand] generates AppearingCommand. The shared appearing logic runs first and the
        /// title is built afterwards, so for a product named "X", ProductName becomes "X Music
        /// Player".
        /// </summary>
        [RelayCommand]
        async Task Appearing() {

            await new InvokeAppearingAsyncCommand().ExecuteAsync(this);

            ProductName = this.UserProductModel.Name + " Music Player";
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Query failures are only written as debug messages, so the color is then chosen from
        /// whatever BLESynchronizationStatus the device already holds.
        /// </summary>
        private async Task UpdatePowerButtonStatus() {
            if (this.Device is not null) {
                BB702ABluetoothDevice device = (BB702ABluetoothDevice)this.Device;

                try {
                    await device.QueryBLESynchronizationStatus();
                } catch (Exception ex) {
                    ErrorMessage.WriteDebugMessage(ex, "QueryBLESynchronizationStatus", "UpdatePowerButtonStatus()");
                }

                if (device.BLESynchronizationStatus.MainSwitchStatus == MainSwitchStatus.Off) {
                    this.PowerButtonColor = "#DE231D";
                } else if (device.BLESynchronizationStatus.MainSwitchStatus == MainSwitchStatus.On) {
                    this.PowerButtonColor = "#06c496";
                }
            }
        }
        #endregion

        #region Command Methods
        /// <summary>
        /// Device must be a BB702ABluetoothDevice for the cast below to succeed. A null Device only
        /// produces the alert.
        /// </summary>
        [RelayCommand]
        async Task PreviousTrack() {
            if (this.Device is null) {
                await ShowErrorAlertAsync("Please connect to device first");
                return;
            }
            await ((BB702ABluetoothDevice)this.Device).ConfigureAudioPlaybackControl(AudioPlaybackControl.PreviousSong);
        }

        /// <summary>
        /// Mode, repeat and playlist commands delegate to command objects that receive this view
        /// model and do their work through it.
        /// </summary>
        [RelayCommand]
        async Task SetLocalMode() {
            await new InvokeLocalModeAsyncCommand().ExecuteAsync(this);
        }

        [RelayCommand]
        async Task SetMobilePhoneMode() {

            await new InvokeMobileModeAsyncCommand().ExecuteAsync(this);
        }

        [RelayCommand]
        async Task SetUSBMode() {

            await new InvokeUSBModeAsyncCommand().ExecuteAsync(this);
        }

        [RelayCommand]
        async Task Repeat() {
            await new InvokeRepeatPlaybackAsyncCommand().ExecuteAsync(this);
        }

        [RelayCommand]
        async Task Playlist() {
            await new InvokePlayListPlaybackAsyncCommand().ExecuteAsync(this);
        }

        [RelayCommand]
        async Task Play() {
            // Readiness here comes from GetIsDeviceReady rather than a null check on Device.
            if (!GetIsDeviceReady()) {
                await ShowErrorAlertAsync("Please connect to device first");
                return;
            }
#nullable disable

            try {
                BB702ABluetoothDevice device = (BB702ABluetoothDevice)this.Device;
                // A failed status query is logged, and play continues with the last known status.
                try {
                    await device.QueryBluetoothMusicSynchronizationStatus();
                } catch (Exception ex) {
                    ErrorMessage.WriteDebugMessage(ex, "QueryBluetoothMusicSynchronizationStatus", "Play()");
                }

                // An idle input is switched to Local before any playback control is sent.
                if (device.BluetoothMusicSynchronizationStatus.AudioInputMode == AudioInputMode.Idle) {
                    await device.ConfigureAudioInputMode(AudioInputMode.Local);
                }
                // Acts as a toggle: any state other than Playing sends StartPlaying, while Playing
                // sends TemporaryPlayback. The else-if condition is the exact complement, so
                // exactly one command is sent.
                if (device.BluetoothMusicSynchronizationStatus.CurrentMusicPlaybackState != CurrentMusicPlaybackState.Playing) {
                    await device.ConfigureAudioPlaybackControl(AudioPlaybackControl.StartPlaying);
                } else if (device.BluetoothMusicSynchronizationStatus.CurrentMusicPlaybackState == CurrentMusicPlaybackState.Playing) {
                    await device.ConfigureAudioPlaybackControl(AudioPlaybackControl.TemporaryPlayback);
                }

                // Waits 500 ms before re-querying, so the glyph is set from the status read after
                // the command.
                await Task.Delay(500);

                try {
                    await device.QueryBluetoothMusicSynchronizationStatus();
                } catch (Exception ex) {
                    ErrorMessage.WriteDebugMessage(ex, "QueryBluetoothMusicSynchronizationStatus", "Play()");
                }

                SetPlayPauseControlGlyph(device);

            } catch (Exception ex) {

                // Any exception outside the inner query catches, including from the cast or the
                // configure calls, is stored as an AppError with its message rather than shown to
                // the user.
                await _database.SaveAsync(new AppError { ErrorMessage = "Error on BB702A Music Page: Play Button -- " + ex.Message });

            }

#nullable restore
        }

        /// <summary>
        /// The two conditions are complements, so every playback state assigns one of the two glyph
        /// strings: Playing gets the first and any other state gets the second.
        /// </summary>
        public void SetPlayPauseControlGlyph(BB702ABluetoothDevice device) {
            if (device.BluetoothMusicSynchronizationStatus.CurrentMusicPlaybackState == CurrentMusicPlaybackState.Playing) {
                this.PlayPauseControlGlyph = "\U0000e90f";
            } else if (device.BluetoothMusicSynchronizationStatus.CurrentMusicPlaybackState != CurrentMusicPlaybackState.Playing) {
                this.PlayPauseControlGlyph = "\U0000e910";
            }
        }


        [RelayCommand]
        async Task NextTrack() {
            if (this.Device is null) {
                await ShowErrorAlertAsync("Please connect to device first");
                return;
            }
            await ((BB702ABluetoothDevice)this.Device).ConfigureAudioPlaybackControl(AudioPlaybackControl.NextSong);
        }

        [RelayCommand]
        async Task AudioVolumeSliderValueChanged() {
            if (this.Device is null) {
                // With no device, the slider snaps back to zero before the alert.
                this.AudioVolumeSliderValue = 0;
                await ShowErrorAlertAsync("Please connect to device first");
                return;
            }
            // Casting to int drops the fraction, e.g. 37.8 becomes 37, so the bound slider shows
            // the whole value that is sent.
            this.AudioVolumeSliderValue = (int)this.AudioVolumeSliderValue;
            BB702ABluetoothDevice device = (BB702ABluetoothDevice)this.Device;

            try {
                // A failure here is logged and does not stop the volume command below.
                await device.QueryBLESynchronizationStatus();
            } catch (Exception ex) {
                ErrorMessage.WriteDebugMessage(ex, "QueryBLESynchronizationStatus", "AudioVolumeSliderValueChanged()");
            }

            // The whole number is narrowed to byte and passed as the AudioVolumeControl value, so
            // a slider value of 37 sends 37.
            await device.ConfigureAudioVolumeControl((AudioVolumeControl)(byte)this.AudioVolumeSliderValue);
        }

        [RelayCommand]
        async Task GoToProductPage() {
            // Passes the current BluetoothCollector to the product page under the
            // "BluetoothCollector" key.
            await NavigationService.NavigateToAsync("//Main/BB702A/ProductPage", new Dictionary<string, object> {
                                                                                            { "BluetoothCollector", this.BluetoothCollector }
            });
        }

        [RelayCommand]
        async Task GoBack() {
            await NavigationService.PopAsync();
        }
        #endregion
    }
}
