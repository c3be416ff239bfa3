/*
 * Switches the device to local audio input and then marks the local button as selected. On a wrong
 * device type or with no connection it only alerts.
 */
using MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.ViewModels.BB702A;
using MobileCommander.Devices.Interfaces;
using MobileCommander.Devices.BB702A;


namespace MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands
{
  public class InvokeLocalModeAsyncCommand : InvokeAsyncCommand
  {
    static async Task SetToLocalMode(MusicPageViewModel model)
    {
      var device = model.Device as BB702ABluetoothDevice;
      if (device == null){
        await model.ShowInvalidDeviceAlert();
        return;
      }

      if (device.IsConnected){
        // The button colors change only after the configure call returns. If that call throws, the
        // old selection stays on screen.
        await device.ConfigureAudioInputMode(AudioInputMode.Local);
        model.USBModeButtonColor = Defaults.DefaultNotSelectedMusicOptionColor;
        model.MobilePhoneModeButtonColor = Defaults.DefaultNotSelectedMusicOptionColor;
        model.LocalModeButtonColor = Defaults.DefaultSelectedMusicOptionColor;
      } else {
        await model.ShowErrorAlertAsync("Please connect to device first");
      }
    }

    public override async Task ExecuteAsync(MusicPageViewModel musicPageViewModel)
    {
      await SetToLocalMode(musicPageViewModel);
    }
  }
}
