/*
 * Shared static helpers that commands use to keep a BasePageViewModel in step with a BB702A
 * Bluetooth device. The two power helpers set the light-mode color, the dark-mode color and the on
 * flag together, so these three never disagree. ModifyGUIsPowerStatus picks between them from the
 * device's main switch status. Device queries are wrapped so that a failure only writes a debug
 * message, and the check then reads whatever status the device already holds. SetBluetoothDevice
 * and SetUserProductModel copy the current values from the model's BluetoothCollector, and leave
 * the page when no collector is set.
 */
using MobileCommander.Maui.ViewModels.BB702A;
using MobileCommander.Maui.Helpers;
using MobileCommander.Devices.BB702A;
using MobileCommander.Devices.Interfaces;


namespace MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands
{
  public abstract class InvokeCommand
  {
    protected static void ModifyGUIsPowerToOff(BasePageViewModel model)
    {
      model.PowerButtonColorLightMode = Defaults.ColorPowerOffLightMode;
      model.PowerButtonColorDarkMode = Defaults.ColorPowerOffDarkMode;
      model.SetIsOn(false);
    }

    protected static void ModifyGUIsPowerToOn(BasePageViewModel model)
    {
      model.PowerButtonColorLightMode = Defaults.ColorPowerOnLightMode;
      model.PowerButtonColorDarkMode = Defaults.ColorPowerOnDarkMode;
      model.SetIsOn(true);
    }

    /// <summary>
    /// A model whose Device is not a BB702ABluetoothDevice, including a null one, is shown as off
    /// without any query. Passing false for the flag skips only the first query. An off reading
    /// still triggers one more query before the result is final, so a stale off status gets a
    /// second chance. For example, with the flag false and a cached status of Off, exactly one
    /// query runs; if it then reports On, the button is shown as on.
    /// </summary>
    protected static async Task ModifyGUIsPowerStatus(BasePageViewModel model, bool isCallingQueryBLESynchronizationStatus = true)
    {
      var device = model.Device as BB702ABluetoothDevice;
      if (device == null){
        ModifyGUIsPowerToOff(model);
        return;
      }

      if (isCallingQueryBLESynchronizationStatus)
      {
        try {
          await device.QueryBLESynchronizationStatus();
        } catch (Exception ex) {
          ErrorMessage.WriteDebugMessage(ex, "QueryBLESynchronizationStatus", "ModifyGUIsPowerStatus(model)");
        }
      }

      if (device.BLESynchronizationStatus.MainSwitchStatus == MainSwitchStatus.On) {
        ModifyGUIsPowerToOn(model);
      } else {
        // This second query runs even when the caller turned off the first one, because off is
        // confirmed only after a fresh read.
        try {
          await device.QueryBLESynchronizationStatus();
        } catch (Exception ex) {
          ErrorMessage.WriteDebugMessage(ex, "QueryBLESynchronizationStatus", "ModifyGUIsPowerStatus(model)");
        }
        if (device.BLESynchronizationStatus.MainSwitchStatus != MainSwitchStatus.On) {
          ModifyGUIsPowerToOff(model);
        } else {
          ModifyGUIsPowerToOn(model);
        }
      }
    }

    /// <summary>
    /// Each query can be skipped through its flag. The final check then reads the cached music
    /// status, which is either newly refreshed or left over from an earlier call.
    /// </summary>
    protected static async Task UpdateMusicSynchronizationStatus(BasePageViewModel model, bool isCallingQueryBLESynchronizationStatus = true, bool isCallingQueryMusicSynchronizationStatus = true)
    {
      var device = model.Device as BB702ABluetoothDevice;

      if (isCallingQueryBLESynchronizationStatus)
      {
        try {
          await device.QueryBLESynchronizationStatus();
        } catch (Exception ex) {
          ErrorMessage.WriteDebugMessage(ex, "QueryBLESynchronizationStatus", "UpdateMusicSynchronizationStatus(model)");
        }
      }

      if (isCallingQueryMusicSynchronizationStatus)
      {
        try {
          await device.QueryBluetoothMusicSynchronizationStatus();
        } catch (Exception ex) {
          ErrorMessage.WriteDebugMessage(ex, "QueryBluetoothMusicSynchronizationStatus", "UpdateMusicSynchronizationStatus(model)");
        }
      }

      // The audio input mode is only re-sent while classic Bluetooth is connected and music is
      // playing, so an idle device keeps its input unchanged.
      if (device.BluetoothMusicSynchronizationStatus.ClassicBluetoothStatus == ClassicBluetoothStatus.Connected && device.BluetoothMusicSynchronizationStatus.CurrentMusicPlaybackState == CurrentMusicPlaybackState.Playing)
      {
        await device.ConfigureAudioInputMode(device.BluetoothMusicSynchronizationStatus.AudioInputMode);
      }
    }

    /// <summary>
    /// A missing collector shows an error and navigates back. The product model is then left as it
    /// was.
    /// </summary>
    protected static async Task SetUserProductModel(BasePageViewModel model)
    {
      if (model.BluetoothCollector == null){
        await model.ShowErrorAlertAsync("BluetoothCollector: was not passed to the view correctly");
        await model.ReturnToPreviousPage();
        return;
      }
      model.SetUserProductModel(model.BluetoothCollector.GetCurrentUserProductModel());
    }

    /// <summary>
    /// Follows the same guard as SetUserProductModel: with no collector the page is left, and
    /// nothing is assigned.
    /// </summary>
    protected static async Task SetBluetoothDevice(BasePageViewModel model)
    {
      if (model.BluetoothCollector == null){
        await model.ShowErrorAlertAsync("BluetoothCollector: was not passed to the view correctly");
        await model.ReturnToPreviousPage();
        return;
      }
      model.SetBluetoothDevice(model.BluetoothCollector.GetCurrentBluetoothDevice());
    }

    /// <summary>
    /// This only tests for a connected device of any type, so callers that need BB702A features
    /// still cast and check the type themselves.
    /// </summary>
    protected static bool GetIsDeviceReady(BasePageViewModel model)
    {
      return model.Device != null && model.Device.IsConnected;
    }
  }
}
