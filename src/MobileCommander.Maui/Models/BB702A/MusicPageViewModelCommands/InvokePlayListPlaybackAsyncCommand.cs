/*
 * Puts the device into list-loop playback and shows the list-loop glyph.
 */
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands;
using MobileCommander.Maui.ViewModels.BB702A;
using MobileCommander.Devices.Interfaces;
using MobileCommander.Devices.BB702A;


namespace MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands
{
  public class InvokePlayListPlaybackAsyncCommand : InvokeAsyncCommand
  {
    static async Task SetSwingIntoPlayListMode(MusicPageViewModel model)
    {
      if (GetIsDeviceReady(model) == false) {
        await model.ShowErrorAlertAsync("Please connect to the device!");
        return;
      }
      var device = model.Device as BB702ABluetoothDevice;
      // GetIsDeviceReady accepts any connected device, so this catch stops non-BB702A devices.
      if (device == null){
        await model.ShowInvalidDeviceAlert();
        return;
      }
      // The display changes before the status refresh and configure calls. If either throws, the
      // glyph already shows list loop.
      await SetDisplayToListLoopMode(model);
      await model.QueryAllBLESynchronizationStatus();
      await device.ConfigureAudioPlaybackMode(AudioPlaybackMode.ListLoop);
    }

    public override async Task ExecuteAsync(MusicPageViewModel musicPageViewModel)
    {
      await SetSwingIntoPlayListMode(musicPageViewModel);
    }
  }
}
