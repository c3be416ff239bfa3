/*
 * Shared helpers that move BB702A state between the device and the product page view model. The
 * ModifyGUIs* methods and ModifyToProperMode read device.BLESynchronizationStatus, optionally
 * querying it first, and write slider values, labels, the swinging flag and the mode colours. The
 * SetSwing*To methods work the other way: they update the view model, then send a configure call
 * to the device. RefreshControlsAsync runs the reading side in a fixed order: power, swing, timer,
 * then mode. When model.Device is not a BB702ABluetoothDevice, the swing and timer readers zero
 * their controls and the other device helpers show an alert.
 */
using MobileCommander.Devices.BB702A;
using MobileCommander.Maui.ViewModels.BB702A;
using static MobileCommander.Maui.Models.BB702A.BasePageViewModelCommands.InvokeCommand;

namespace MobileCommander.Maui.Models.BB702A.ProductPageViewModelCommands;

public abstract class InvokeCommand : BasePageViewModelCommands.InvokeCommand
{
    /// <summary>
    /// Converts a timer slider stop back to minutes: 0 gives 0, 1 gives 8, 2 gives 15, and any
    /// other value, negatives included, gives 30.
    /// </summary>
    private static ushort GetSwingSliderFromValue(int value)
    {
        return value switch
        {
            0 => 0,
            1 => 8,
            2 => 15,
            _ => 30
        };
    }

    /// <summary>
    /// Reverse of GetSwingSliderFromValue for 8, 15 and 30 minutes. Other minute values land on
    /// stop 0, and the label shows the raw number, so 0 gives "0m".
    /// </summary>
    private static void SetStyleTimerSlider(ProductPageViewModel model, ushort timingTime)
    {
        model.SwingTimerSliderValue = timingTime switch
        {
            8 => 1,
            15 => 2,
            30 => 3,
            _ => 0
        };

        model.SwingTimerSelectedMinutesDisplay = timingTime.ToString() + "m";

    }

    /// <summary>
    /// Overwrites the label only for stops 0 to 3, showing 0 as "Off". Any other value leaves the
    /// label as it was.
    /// </summary>
    private static void SetTimerDisplay(ProductPageViewModel model, int timerValue)
    {
        switch (timerValue)
        {
            case 0:
                {
                    model.SwingTimerSelectedMinutesDisplay = "Off";
                    break;
                }
            case 1:
                {
                    model.SwingTimerSelectedMinutesDisplay = "8m";
                    break;
                }
            case 2:
                {
                    model.SwingTimerSelectedMinutesDisplay = "15m";
                    break;
                }
            case 3:
                {
                    model.SwingTimerSelectedMinutesDisplay = "30m";
                    break;
                }
        }
    }

    /// <summary>
    /// The value is used directly as the gear number. The view model changes before
    /// ConfigureSwingGear is awaited, so the new value is shown even if the device call throws.
    /// </summary>
    protected static async Task SetSwingSpeedTo(ProductPageViewModel model, int value)
    {
        if (model.Device is not BB702ABluetoothDevice device)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }

        model.SwingGearSliderValue = value;
        model.SwingGearSliderDisplay = model.SwingGearSliderValue.ToString();
        await device.ConfigureSwingGear((byte)model.SwingGearSliderValue);
    }

    protected static async Task SetSwingTimerTo(ProductPageViewModel model, int value)
    {
        if (model.Device is not BB702ABluetoothDevice device)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }

        // The slider stop set here is what GetSwingSliderFromValue turns into the minutes sent to
        // the device, so these three calls must stay in this order.
        SetStyleTimerSlider(model, (ushort)value);
        SetTimerDisplay(model, value);
        var parameterValue = GetSwingSliderFromValue((int)model.SwingTimerSliderValue);
        await device.ConfigureTimingTime(parameterValue);
    }

    /// <summary>
    /// Sleep and Normal appearance mirror each other: the active mode's text turns black and only
    /// that mode's control stays enabled. The mode is recorded on the view model first.
    /// </summary>
    protected static void SetToSleepAppearance(ProductPageViewModel model)
    {
        model.SetOperatingMode(OperatingMode.Sleep);

        model.SleepModeTextColor = Colors.Black;
        model.NormalModeTextColor = Colors.White;
        model.IsNormalModeEnabled = false;
        model.IsSleepModeEnabled = true;
    }

    /// <summary>
    /// Public counterpart of SetToSleepAppearance, with the colours and enabled flags reversed.
    /// </summary>
    public static void SetToNormalAppearance(ProductPageViewModel model)
    {
        model.SetOperatingMode(OperatingMode.Normal);

        model.SleepModeTextColor = Colors.White;
        model.NormalModeTextColor = Colors.Black;
        model.IsNormalModeEnabled = true;
        model.IsSleepModeEnabled = false;
    }

    /// <summary>
    /// Does not query by default, because callers such as the appearing command query first; the
    /// connect command passes true. One query up front is enough, so the swing, timer and mode
    /// steps below are told not to query again.
    /// </summary>
    public static async Task RefreshControlsAsync(ProductPageViewModel model,
	    bool isCallingQueryBLESynchronizationStatus = false)
    {
	    if (isCallingQueryBLESynchronizationStatus)
	    {
		    await model.QueryAllBLESynchronizationStatus();
	    }

        await InvokeCommand.ModifyGUIsPowerStatus(model, false);
        await ModifyGUIsSwingSlider(model, false);
        await ModifyGUIsTimerSlider(model, false);
        await ModifyToProperMode(model);
    }

    protected static void ModifyGUIsSetTimerSpeed(ProductPageViewModel model, double value)
    {
        // Example: value 15 first sets the slider to 15. SetStyleTimerSlider then moves it to stop
        // 2 with the label "15m", and SetTimerDisplay leaves that label because 15 is not a stop.
        // Value 0 ends at stop 0 labelled "Off".
        model.SwingTimerSliderValue = value;
        SetStyleTimerSlider(model, (ushort)value);
        SetTimerDisplay(model, (int)value);
    }

    protected static void ModifyGUIsSetSwingSpeed(ProductPageViewModel model, double value)
    {
        model.SwingGearSliderValue = value;
        // The label is the slider value's double text, so 3 shows as "3".
        model.SwingGearSliderDisplay = model.SwingGearSliderValue.ToString();
    }

    /// <summary>
    /// Queries by default so it can be called on its own.
    /// </summary>
    protected static async Task ModifyGUIsSwingSlider(ProductPageViewModel model,
        bool isCallingQueryBLESynchronizationStatus = true)
    {
        BB702ABluetoothDevice? device = model.Device as BB702ABluetoothDevice;
        if (device == null)
        {
            model.SetIsSwinging(false);
            ModifyGUIsSetSwingSpeed(model, 0);
            return;
        }

        if (isCallingQueryBLESynchronizationStatus)
        {
            try
            {
                await device.QueryBLESynchronizationStatus();
            }
            catch (Exception ex)
            {
                // A failed query is only logged, and the switch below uses whatever status the
                // device object already holds.
                Helpers.ErrorMessage.WriteDebugMessage(ex, nameof(device.QueryBLESynchronizationStatus), 
                    $"{nameof(ModifyGUIsSwingSlider)}(model)");
            }
        }

        // FirstGear to FifthGear map to slider values 1 to 5 and mark the page as swinging. Any
        // other status shows 0 and not swinging.
        switch (device.BLESynchronizationStatus.SwingGearStatus)
        {
            case SwingGearStatus.FirstGear:
                ModifyGUIsSetSwingSpeed(model, 1);
                model.SetIsSwinging(true);
                break;
            case SwingGearStatus.SecondGear:
                ModifyGUIsSetSwingSpeed(model, 2);
                model.SetIsSwinging(true);
                break;
            case SwingGearStatus.ThirdGear:
                ModifyGUIsSetSwingSpeed(model, 3);
                model.SetIsSwinging(true);
                break;
            case SwingGearStatus.FourthGear:
                ModifyGUIsSetSwingSpeed(model, 4);
                model.SetIsSwinging(true);
                break;
            case SwingGearStatus.FifthGear:
                ModifyGUIsSetSwingSpeed(model, 5);
                model.SetIsSwinging(true);
                break;
            default:
                ModifyGUIsSetSwingSpeed(model, 0);
                model.SetIsSwinging(false);
                break;

        }
    }

    /// <summary>
    /// Reads BluetoothMusicSynchronizationStatus as it is already held, with no query here, so it
    /// relies on an earlier music status update.
    /// </summary>
    protected static async Task DisableMusicIfStreamingFromDevice(ProductPageViewModel model)
    {
        if (model.Device is not BB702ABluetoothDevice device)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }

        //If Audio Input Mode = Bluetooth (2), then set to Portable Audio (0)
        if (device.BluetoothMusicSynchronizationStatus.AudioInputMode == AudioInputMode.MobilePhone)
        {
            await device.ConfigureAudioInputMode(AudioInputMode.Local);
        }
    }

    protected static async Task ModifyToProperMode(ProductPageViewModel model,
        bool isCallingQueryBLESynchronizationStatus = false)
    {
        var device = model.Device as BB702ABluetoothDevice;
        if (device == null)
        {
            await model.ShowInvalidDeviceAlert();
            return;
        }
        
        // Off by default; a failed query is logged, and the mode already held is used.
        if (isCallingQueryBLESynchronizationStatus)
        {
	        try
	        {
		        await device.QueryBLESynchronizationStatus();
	        }
	        catch (Exception ex)
	        {
		        Helpers.ErrorMessage.WriteDebugMessage(ex, nameof(device.QueryBLESynchronizationStatus), 
			        $"{nameof(ModifyToProperMode)}(model)");
	        }
        }

        // Only Normal and Sleep change the appearance. Any other operating mode leaves the colours
        // and enabled flags as they were.
        switch (device.BLESynchronizationStatus.OperatingMode)
        {
            case OperatingMode.Normal:
            {
                SetToNormalAppearance(model);
                break;
            }
            case OperatingMode.Sleep:
            {
                SetToSleepAppearance(model);
                break;
            }
        }
    }

    protected static async Task ModifyGUIsTimerSlider(ProductPageViewModel model,
        bool isCallingQueryBLESynchronizationStatus = true)
    {
        BB702ABluetoothDevice? device = model.Device as BB702ABluetoothDevice;
        if (device == null)
        {
            ModifyGUIsSetTimerSpeed(model, 0);
            return;
        }

        if (isCallingQueryBLESynchronizationStatus)
        {
	        try
	        {
		        await device.QueryBLESynchronizationStatus();
	        }
	        catch (Exception ex)
	        {
		        Helpers.ErrorMessage.WriteDebugMessage(ex, nameof(device.QueryBLESynchronizationStatus), 
			        $"{nameof(ModifyGUIsTimerSlider)}(model)");
	        }
        }

        // With no countdown remaining, the slider resets to 0, labelled "Off". Otherwise it shows
        // the configured TimingTime, so 30 gives stop 3 labelled "30m".
        if (device.BLESynchronizationStatus.CountdownTimeRemaining == 0)
        {
            ModifyGUIsSetTimerSpeed(model, 0);
        }
        else
        {
	        ModifyGUIsSetTimerSpeed(model, device.BLESynchronizationStatus.TimingTime);
        }
    }
}
