/*
 * Sends the slider's volume to the device, after a full status refresh. On a wrong device type or
 * with no connection it shows an alert and resets the slider to 0.
 */
using MobileCommander.Maui.Helpers;
using MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands;
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.ViewModels.BB702A;
using MobileCommander.Devices.Interfaces;


namespace MobileCommander.Maui.Models.BB702A.MusicPageViewModelCommands
{
  public class InvokeAudioVolumeSliderChangedCommand : InvokeAsyncCommand
  {
    static async Task SetAudioVolumeSlider(MusicPageViewModel model)
    {
      var device = model.Device as BB702ABluetoothDevice;
      if (device == null){
        model.AudioVolumeSliderValue = 0;
        await model.ShowInvalidDeviceAlert();
        return;
      }

      if (device.IsConnected)
      {
        await model.QueryAllBLESynchronizationStatus();
        // The slider value is narrowed to a byte before it becomes an AudioVolumeControl. In an
        // unchecked context only the low byte survives: 260 becomes 4.
        await device.ConfigureAudioVolumeControl((AudioVolumeControl)(byte)model.AudioVolumeSliderValue);
      } else {
        model.AudioVolumeSliderValue = 0;
        await model.ShowErrorAlertAsync("Please connect to device first");
      }
    }

    public override async Task ExecuteAsync(MusicPageViewModel musicPageViewModel)
    {
      await SetAudioVolumeSlider(musicPageViewModel);
    }
  }
}
