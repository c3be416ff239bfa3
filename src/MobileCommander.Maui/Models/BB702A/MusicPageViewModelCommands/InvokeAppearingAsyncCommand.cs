/*
 * Syncs the music page with the device when the page appears. It binds the device and product
 * model, connects if needed and refreshes all status. Only when the main switch is on, it replays
 * the input-mode command that matches current playback so the mode buttons show the right
 * selection, then updates the power state, the play/pause glyph and the volume slider.
 */
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands;
using MobileCommander.Maui.ViewModels.BB702A;
using MobileCommander.Devices.BB702A;
using MobileCommander.Devices.Interfaces;


namespace MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands
{
  public class InvokeAppearingAsyncCommand : InvokeAsyncCommand
  {
    public override async Task ExecuteAsync(MusicPageViewModel musicPageViewModel)
    {
      await SetAppearing(musicPageViewModel);
    }

    static async Task SetAppearing(MusicPageViewModel musicPageViewModel)
    {
      if (musicPageViewModel != null) {

        await SetBluetoothDevice(musicPageViewModel);

        await SetUserProductModel(musicPageViewModel);

        // Any other device type, or none, only raises the invalid-device alert.
        if (musicPageViewModel.Device is BB702ABluetoothDevice device) {
          if (device.IsConnected == false){
            await device.Connect();
          }

          await musicPageViewModel.QueryAllBLESynchronizationStatus();

          // With the switch off, the page keeps its existing mode colors, glyph and slider.
          if (device.BLESynchronizationStatus.MainSwitchStatus == MainSwitchStatus.On) {
            
            ModifyGUIsPowerToOn(musicPageViewModel);

            var localMode = new InvokeLocalModeAsyncCommand();
            var usbMode = new InvokeUSBModeAsyncCommand();
            var mobileMode = new InvokeMobileModeAsyncCommand();

            // When nothing is playing, and for any unlisted input mode, the local command is used.
            if (device.BluetoothMusicSynchronizationStatus.CurrentMusicPlaybackState == CurrentMusicPlaybackState.Playing){
              switch (device.BluetoothMusicSynchronizationStatus.AudioInputMode) {
                case AudioInputMode.USB:
                  await usbMode.ExecuteAsync(musicPageViewModel);
                  break;
                case AudioInputMode.MobilePhone:
                  await mobileMode.ExecuteAsync(musicPageViewModel);
                  break;
                case AudioInputMode.Local:
                  await localMode.ExecuteAsync(musicPageViewModel);
                  break;
                default:
                  await localMode.ExecuteAsync(musicPageViewModel);
                  break;
              }
            } else {
              await localMode.ExecuteAsync(musicPageViewModel);
            }

            // False skips the first query because status was just refreshed. An off reading still
            // re-queries inside the helper.
            await ModifyGUIsPowerStatus(musicPageViewModel, false);
            musicPageViewModel.SetPlayPauseControlGlyph(device);

            await ModifyGUIsPowerStatus(musicPageViewModel, false);

            // VolumeRange is cast straight to int, so the slider takes the device's raw value.
            musicPageViewModel.AudioVolumeSliderValue = (int)device.BluetoothMusicSynchronizationStatus.VolumeRange;
          }
        } else {
          await musicPageViewModel.ShowInvalidDeviceAlert();
        }
      }
    }
  }
}
