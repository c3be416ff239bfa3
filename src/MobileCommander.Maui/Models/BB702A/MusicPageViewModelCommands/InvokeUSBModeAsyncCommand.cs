/*
 * Switches the device to USB audio input after a full status refresh, then highlights the USB
 * button. On a wrong device type or with no connection it only alerts.
 */
using MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands;
using MobileCommander.Maui.ViewModels.BB702A;
using MobileCommander.Devices.Interfaces;
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.Helpers;


namespace MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands
{
  public class InvokeUSBModeAsyncCommand : InvokeAsyncCommand
  {
    static async Task SetToUSBMode(MusicPageViewModel model)
    {
      var device = model.Device as BB702ABluetoothDevice;
      if (device == null){
        await model.ShowInvalidDeviceAlert();
        return;
      }
      if (device.IsConnected){
        await model.QueryAllBLESynchronizationStatus();
        await device.ConfigureAudioInputMode(AudioInputMode.USB);
        // Exactly one of the three mode buttons is given the selected color, so the page shows a
        // single active input.
        model.USBModeButtonColor = Defaults.DefaultSelectedMusicOptionColor;
        model.MobilePhoneModeButtonColor = Defaults.DefaultNotSelectedMusicOptionColor;
        model.LocalModeButtonColor = Defaults.DefaultNotSelectedMusicOptionColor;
      } else {
        await model.ShowErrorAlertAsync("Please connect to device first");
      }
    }

    public override async Task ExecuteAsync(MusicPageViewModel musicPageViewModel)
    {
      await SetToUSBMode(musicPageViewModel);
    }
  }
}
