/*
 * Switches the device to mobile-phone audio input and highlights the mobile button. On a wrong
 * device type or with no connection it only alerts.
 */
using MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands;
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.ViewModels.BB702A;


namespace MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands
{
  public class InvokeMobileModeAsyncCommand : InvokeAsyncCommand
  {
    static async Task SetToMobileMode(MusicPageViewModel model)
    {
      if (model.Device is MobileCommander.Devices.BB702A.BB702ABluetoothDevice device)
      {
        if (device.IsConnected){
          try {
            // A failed music-status query is only logged, and the mode switch still goes ahead.
            await device.QueryBluetoothMusicSynchronizationStatus();
          } catch (Exception ex) {
            ErrorMessage.WriteDebugMessage(ex, "QueryBluetoothMusicSynchronizationStatus", "SetToMobileMode(model)");
          }
          // Unlike the local and USB commands, this one refreshes only music status, not all BLE
          // status, before configuring.
          await device.ConfigureAudioInputMode(MobileCommander.Devices.BB702A.AudioInputMode.MobilePhone);
          model.USBModeButtonColor = Defaults.DefaultNotSelectedMusicOptionColor;
          model.MobilePhoneModeButtonColor = Defaults.DefaultSelectedMusicOptionColor;
          model.LocalModeButtonColor = Defaults.DefaultNotSelectedMusicOptionColor;
        } else {
          await model.ShowErrorAlertAsync("Please connect to device first");
        }
      } else {
        await model.ShowInvalidDeviceAlert();
      }
    }

    public override async Task ExecuteAsync(MusicPageViewModel musicPageViewModel)
    {
      await SetToMobileMode(musicPageViewModel);
    }
  }
}
