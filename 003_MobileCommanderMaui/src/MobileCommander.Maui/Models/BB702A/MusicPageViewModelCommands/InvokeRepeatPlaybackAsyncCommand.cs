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

      if (model.AudioPlaybackMode == AudioPlaybackMode.ListRepeat){
        await device.ConfigureAudioPlaybackMode(AudioPlaybackMode.SingleRepeat);
        model.AudioPlaybackMode = AudioPlaybackMode.SingleRepeat;
        await SetDisplayToSingleLoopMode(model);
      } else if (model.AudioPlaybackMode == AudioPlaybackMode.SingleRepeat){
        await device.ConfigureAudioPlaybackMode(AudioPlaybackMode.RandomPlayback);
        model.AudioPlaybackMode = AudioPlaybackMode.RandomPlayback;
        await SetDisplayToRandomPlayMode(model);
      } else {
        await device.ConfigureAudioPlaybackMode(AudioPlaybackMode.ListRepeat);
        model.AudioPlaybackMode = AudioPlaybackMode.ListRepeat;
        await SetDisplayToListLoopMode(model);
      }
    }

    static bool GetIsInRandomRepeatMode(BB702ABluetoothDevice device)
    {
      return device.BluetoothMusicSynchronizationStatus.PlaybackMode == AudioPlaybackMode.RandomPlayback;
    }

    static bool GetIsInSingleRepeatMode(BB702ABluetoothDevice device)
    {
      return device.BluetoothMusicSynchronizationStatus.PlaybackMode == AudioPlaybackMode.SingleRepeat;
    }

    static bool GetIsInListRepeatMode(BB702ABluetoothDevice device)
    {
      return device.BluetoothMusicSynchronizationStatus.PlaybackMode == AudioPlaybackMode.ListRepeat;
    }

    public override async Task ExecuteAsync(MusicPageViewModel musicPageViewModel)
    {
      await RepeatPlayback(musicPageViewModel);
    }
  }
}
