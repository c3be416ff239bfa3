/*
 * Moves the device to the next playback mode each time it runs and keeps the model's mode and
 * glyph in step. The next mode is worked out from the model's AudioPlaybackMode, not from the
 * device's reported status, so the cycle depends on the page's own record.
 */
using MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands;
using MobileCommander.Maui.ViewModels.BB702A;
using MobileCommander.Devices.BB702A;
using MobileCommander.Devices.Interfaces;


namespace MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands
{
  public class InvokeRepeatPlaybackAsyncCommand : InvokeAsyncCommand
  {
    static async Task RepeatPlayback(MusicPageViewModel model)
    {
      if (GetIsDeviceReady(model) == false) {
        await model.ShowErrorAlertAsync("Please connect to the device!");
        return;
      }
      var device = model.Device as BB702ABluetoothDevice;
      if (device == null){
        await model.ShowInvalidDeviceAlert();
        return;
      }

      await model.QueryAllBLESynchronizationStatus();

      // The cycle runs ListLoop to SingleLoop to RandomPlay and back to ListLoop. Starting from
      // SingleLoop, the device is set to RandomPlay and the grey list glyph is shown.
      if (model.AudioPlaybackMode == AudioPlaybackMode.ListLoop){
        await device.ConfigureAudioPlaybackMode(AudioPlaybackMode.SingleLoop);
        model.AudioPlaybackMode = AudioPlaybackMode.SingleLoop;
        await SetDisplayToSingleLoopMode(model);
      } else if (model.AudioPlaybackMode == AudioPlaybackMode.SingleLoop){
        await device.ConfigureAudioPlaybackMode(AudioPlaybackMode.RandomPlay);
        model.AudioPlaybackMode = AudioPlaybackMode.RandomPlay;
        await SetDisplayToRandomPlayMode(model);
      } else {
        await device.ConfigureAudioPlaybackMode(AudioPlaybackMode.ListLoop);
        model.AudioPlaybackMode = AudioPlaybackMode.ListLoop;
        await SetDisplayToListLoopMode(model);
      }
    }

    /// <summary>
    /// The three checks below read the device's cached music status rather than the model.
    /// </summary>
    static bool GetIsInRandomRepeatMode(BB702ABluetoothDevice device)
    {
      return device.BluetoothMusicSynchronizationStatus.PlaybackMode == AudioPlaybackMode.RandomPlay;
    }

    static bool GetIsInSingleRepeatMode(BB702ABluetoothDevice device)
    {
      return device.BluetoothMusicSynchronizationStatus.PlaybackMode == AudioPlaybackMode.SingleLoop;
    }

    static bool GetIsInListRepeatMode(BB702ABluetoothDevice device)
    {
      return device.BluetoothMusicSynchronizationStatus.PlaybackMode == AudioPlaybackMode.ListLoop;
    }

    public override async Task ExecuteAsync(MusicPageViewModel musicPageViewModel)
    {
      await RepeatPlayback(musicPageViewModel);
    }
  }
}
