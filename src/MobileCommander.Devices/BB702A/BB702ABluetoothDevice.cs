/*
 * Controls one swing-and-music BLE unit through a single GATT service that has one write
 * characteristic and one notify characteristic. Each public method sends a fixed command frame
 * from BB702ACommands. Some methods only write the frame, and others also wait for a reply on the
 * notify characteristic and parse it into cached properties. Every exchange first calls
 * SetServiceAndCharacteristics, which looks up the service and both characteristics again and
 * subscribes OnNotifyUpdate. Failures are handled by the exchange helper that was used: the
 * single-reply helpers turn any exception into an empty array, WriteWithoutResponse raises
 * OnDeviceUnknownException, and the packetized helper lets exceptions propagate.
 */
using System.Text;
using MobileCommander.Devices.Interfaces;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Extensions;

namespace MobileCommander.Devices.BB702A;

public class BB702ABluetoothDevice : BaseBluetoothDevice
{

   /// <summary>
   /// Short ids, expanded in the constructor into full GUIDs for the service, the notify
   /// characteristic and the write characteristic.
   /// </summary>
   private const int _serviceGuidPartial = 0xFFF0;
   private const int _notifyGuidPartial = 0xFFF1;
   private const int _writeGuidPartial = 0xFFF2;
   /// <summary>
   /// Exposed through the static GetExpectedDeviceName so it can be read without an instance.
   /// </summary>
   private const string _expectedDeviceName = "Dorsalix Baby Swing-BLE";

   /// <summary>
   /// Sets the GUIDs and the name that the base-class lookups use. It also seeds both status
   /// snapshots and both strings, so these properties are non-null before the first query.
   /// </summary>
   public BB702ABluetoothDevice(IDevice innerDevice) : base(innerDevice)
   {
      ServiceGuid = GuidExtension.UuidFromPartial(_serviceGuidPartial);
      NotifyCharacteristicGuid = GuidExtension.UuidFromPartial(_notifyGuidPartial);
      WriteCharacteristicGuid = GuidExtension.UuidFromPartial(_writeGuidPartial);
      ExpectedDeviceName = _expectedDeviceName;
      // Registers the code-page encodings, so Encoding.GetEncoding("GBK") in ParseFilename can
      // resolve; without this, that call fails on .NET Core and later.
      Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

      BluetoothMusicSynchronizationStatus = new BluetoothMusicSynchronizationStatus();
      // Placeholder text that callers see until GetCurrentPlayingFilename or
      // GetCurrentFirmwareVersion overwrites it.
      CurrentlyPlayingFilename = "None";
      BLESynchronizationStatus = new BLESynchronizationStatus();
      CurrentFirmwareVersion = "None";
   }
   public BluetoothMusicSynchronizationStatus BluetoothMusicSynchronizationStatus { get; private set; }
   public BLESynchronizationStatus BLESynchronizationStatus { get; private set; }
   public string CurrentlyPlayingFilename { get; private set; }
   public string CurrentFirmwareVersion { get; private set; }
   /// <summary>
   /// Looks up the service and both characteristics afresh on every call and subscribes
   /// OnNotifyUpdate to the notify characteristic it just obtained. All four exchange helpers call
   /// it before touching WriteCharacteristic or NotifyCharacteristic.
   /// </summary>
   internal async Task SetServiceAndCharacteristics()
   {
      Service = await GetServiceByGuid(ServiceGuid);
      WriteCharacteristic = await GetCharacteristicByGuid(
         Service!, WriteCharacteristicGuid);
      NotifyCharacteristic = await GetCharacteristicByGuid(
         Service!, NotifyCharacteristicGuid);

      NotifyCharacteristic.NotifyUpdate +=
         OnNotifyUpdate;
   }

   public static string GetExpectedDeviceName()
   {
      return _expectedDeviceName;
   }

   private async Task<byte[]> WriteAndCheckResponseWithExpectation(
      byte[] requestBytes, byte[] expectedResponseStartBytes)
   {
      try
      {
         await SetServiceAndCharacteristics();
         try
         {
            await NotifyCharacteristic!.StartUpdates();
            await WriteCharacteristic!.Write(requestBytes);
            var response = await NotifyCharacteristic.WaitForUpdate(5000);
            return response;
         }
         finally
         {
            await NotifyCharacteristic!.StopUpdates();
         }
      }
      catch (Exception)
      {
         return [];
      }
   }

   /// <summary>
   /// Sends one request and returns the first notification that WaitForUpdate yields, with a wait
   /// argument of 5000. Any exception from the lookup, the write or the wait is swallowed and
   /// returned as an empty array, which callers treat as "no reply".
   /// </summary>
   private async Task<byte[]> WriteAndCheckResponse(byte[] requestBytes)
   {
      try
      {
         await SetServiceAndCharacteristics();
         try
         {
            // Updates are started before the write so that a reply sent right after the write is
            // not missed. The finally block stops them whether the wait returns or throws.
            await NotifyCharacteristic!.StartUpdates();
            await WriteCharacteristic!.Write(requestBytes);
            var response = await NotifyCharacteristic.WaitForUpdate(5000);
            return response;
         }
         finally
         {
            await NotifyCharacteristic!.StopUpdates();
         }
      }
      catch (Exception)
      {
         return [];
      }
   }

   /// <summary>
   /// Works like WriteAndCheckResponse but gathers several notifications into a list.
   /// WaitForUpdatePacketized receives the index of a flag byte, the flag values for the start,
   /// middle and end packets, and 10. There is no catch here, so lookup, write and wait failures
   /// reach the caller of GetCurrentPlayingFilename.
   /// </summary>
   private async Task<List<byte[]>> WriteAndCheckPacketized(byte[] requestBytes, int byteFlagIndex, byte startByte,
      byte midByte, byte endByte)
   {
      await SetServiceAndCharacteristics();
      try
      {
         await NotifyCharacteristic!.StartUpdates();
         await WriteCharacteristic!.Write(requestBytes);
         var response = await NotifyCharacteristic
             .WaitForUpdatePacketized(byteFlagIndex, startByte, midByte, endByte, 10);
         return response;
      }
      finally
      {
         await NotifyCharacteristic!.StopUpdates();
      }
   }

   /// <summary>
   /// Write-only path used by every Configure method and by PlayKeySound. It never waits for a
   /// notification, and any exception is reported through OnDeviceUnknownException instead of being
   /// thrown, so awaiting it completes normally.
   /// </summary>
   internal async Task WriteWithoutResponse(byte[] requestBytes)
   {
      try
      {
         await SetServiceAndCharacteristics();
         await WriteCharacteristic!.Write(requestBytes);
      }
      catch (Exception)
      {
         OnDeviceUnknownException();
      }
   }

   /// <summary>
   /// Passes every notify payload to OnDeviceNotificationReceived, including payloads that the wait
   /// helpers are also reading.
   /// </summary>
   private void OnNotifyUpdate(object? sender, byte[] bytes)
   {
      OnDeviceNotificationReceived(bytes);
   }

   public async Task<string> RequestMacAddress()
   {
      // Stores the result in MacAddress even when the exchange failed, in which case MacAddress
      // becomes an empty string.
      MacAddress = ParseMacAddress(await WriteAndCheckResponse(BB702ACommands.MacAddressRequestCommand));
      return MacAddress;
   }

   /// <summary>
   /// Reads bytes 5 through 10 as six octets and joins them as uppercase hex with no separators, so
   /// octets 0A 1B 2C 3D 4E 5F give "0A1B2C3D4E5F". Replies shorter than 11 bytes, including the
   /// empty array from a failed exchange, give "".
   /// </summary>
   private string ParseMacAddress(byte[] bytes)
   {
      var parsed = "";

      if (bytes.Length < 11)
      {
         return parsed;
      }

      for (var i = 5; i < 11; i++)
      {
         parsed += bytes[i].ToString("X2");
      }

      return parsed;
   }

   /// <summary>
   /// The cached snapshot is replaced only when a reply arrives; an empty reply keeps the previous
   /// one. A reply that is non-empty but too short makes the status constructor throw
   /// FormatException.
   /// </summary>
   public async Task<byte[]> QueryBluetoothMusicSynchronizationStatus()
   {
      var response = await WriteAndCheckResponse(BB702ACommands.QueryBluetoothMusicSynchronizationStatusCommand);

      if (response.Length == 0)
      {
         return [];
      }

      BluetoothMusicSynchronizationStatus = new BluetoothMusicSynchronizationStatus(response);

      return response;
   }

   /// <summary>
   /// AudioInputMode.Idle has no command here, so it throws ArgumentOutOfRangeException before
   /// anything is sent, as any undefined value does.
   /// </summary>
   public async Task ConfigureAudioInputMode(AudioInputMode audioInputMode)
   {
      switch (audioInputMode)
      {
         case AudioInputMode.Local:
            await WriteWithoutResponse(BB702ACommands.SetAudioInputModeToLocalCommand);
            break;
         case AudioInputMode.USB:
            await WriteWithoutResponse(BB702ACommands.SetAudioInputModeToUsbCommand);
            break;
         case AudioInputMode.MobilePhone:
            await WriteWithoutResponse(BB702ACommands.SetAudioInputModeToMobilePhoneCommand);
            break;
         default:
            throw new ArgumentOutOfRangeException(nameof(audioInputMode), audioInputMode, null);
      }
   }

   public async Task ConfigureAudioPlaybackMode(AudioPlaybackMode playbackMode)
   {
      switch (playbackMode)
      {
         case AudioPlaybackMode.SingleLoop:
            await WriteWithoutResponse(BB702ACommands.SetAudioPlaybackModeToSingleLoopCommand);
            break;
         case AudioPlaybackMode.ListLoop:
            await WriteWithoutResponse(BB702ACommands.SetAudioPlaybackModeToListLoopCommand);
            break;
         case AudioPlaybackMode.RandomPlay:
            await WriteWithoutResponse(BB702ACommands.SetAudioPlaybackModeToRandomPlayCommand);
            break;
         default:
            throw new ArgumentOutOfRangeException(nameof(playbackMode), playbackMode, null);
      }
   }

   public async Task ConfigureAudioPlaybackControl(AudioPlaybackControl playbackControl)
   {
      switch (playbackControl)
      {
         case AudioPlaybackControl.TemporaryPlayback:
            await WriteWithoutResponse(BB702ACommands.SetAudioPlaybackControlToTemporaryPlaybackCommand);
            break;
         case AudioPlaybackControl.StartPlaying:
            await WriteWithoutResponse(BB702ACommands.SetAudioPlaybackControlToStartPlayingCommand);
            break;
         case AudioPlaybackControl.PreviousSong:
            await WriteWithoutResponse(BB702ACommands.SetAudioPlaybackControlToPreviousSongCommand);
            break;
         case AudioPlaybackControl.NextSong:
            await WriteWithoutResponse(BB702ACommands.SetAudioPlaybackControlToNextSongCommand);
            break;
         default:
            throw new ArgumentOutOfRangeException(nameof(playbackControl), playbackControl, null);
      }
   }
   /// <summary>
   /// Each of the ten levels from Off to NinthGear has its own frame; any other value throws before
   /// any write.
   /// </summary>
   public async Task ConfigureAudioVolumeControl(AudioVolumeControl audioVolumeControl)
   {
      switch (audioVolumeControl)
      {
         case AudioVolumeControl.Off:
            await WriteWithoutResponse(BB702ACommands.SetAudioVolumeControlToOffCommand);
            break;
         case AudioVolumeControl.FirstGear:
            await WriteWithoutResponse(BB702ACommands.SetAudioVolumeControlToFirstGearCommand);
            break;
         case AudioVolumeControl.SecondGear:
            await WriteWithoutResponse(BB702ACommands.SetAudioVolumeControlToSecondGearCommand);
            break;
         case AudioVolumeControl.ThirdGear:
            await WriteWithoutResponse(BB702ACommands.SetAudioVolumeControlToThirdGearCommand);
            break;
         case AudioVolumeControl.FourthGear:
            await WriteWithoutResponse(BB702ACommands.SetAudioVolumeControlToFourthGearCommand);
            break;
         case AudioVolumeControl.FifthGear:
            await WriteWithoutResponse(BB702ACommands.SetAudioVolumeControlToFifthGearCommand);
            break;
         case AudioVolumeControl.SixthGear:
            await WriteWithoutResponse(BB702ACommands.SetAudioVolumeControlToSixthGearCommand);
            break;
         case AudioVolumeControl.SeventhGear:
            await WriteWithoutResponse(BB702ACommands.SetAudioVolumeControlToSeventhGearCommand);
            break;
         case AudioVolumeControl.EighthGear:
            await WriteWithoutResponse(BB702ACommands.SetAudioVolumeControlToEighthGearCommand);
            break;
         case AudioVolumeControl.NinthGear:
            await WriteWithoutResponse(BB702ACommands.SetAudioVolumeControlToNinthGearCommand);
            break;
         default:
            throw new ArgumentOutOfRangeException(nameof(audioVolumeControl), audioVolumeControl, null);
      }
   }

   /// <summary>
   /// Uses flag index 3 with start, middle and end values 1, 2 and 4 to collect the filename
   /// packets, then overwrites CurrentlyPlayingFilename with the decoded text.
   /// </summary>
   public async Task<string> GetCurrentPlayingFilename()
   {
      CurrentlyPlayingFilename = ParseFilename(
         await WriteAndCheckPacketized(BB702ACommands.GetCurrentPlayingFilenameCommand, 3, 1, 2, 4));
      return CurrentlyPlayingFilename;
   }

   /// <summary>
   /// Copies each packet's bytes from offset 5 onward into one buffer and decodes that buffer once
   /// at the end. Byte 3 of each packet selects the decoder: 0x01 means UTF-16 little-endian, 0x02
   /// means GBK, and any other value keeps the previous choice. The choice made by the last packet
   /// therefore decodes the whole buffer, and an empty list gives "".
   /// </summary>
   private string ParseFilename(List<byte[]> response)
   {
      var filenameByteList = new byte[GetFilenameLength(response)];

      var encoder = Encoding.Unicode;

      var counter = 0;
      foreach (var bytes in response)
      {

         if (bytes[3] == 0x01)
         {
            encoder = Encoding.Unicode;
         }

         if (bytes[3] == 0x02)
         {
            encoder = Encoding.GetEncoding("GBK");
         }

         for (var i = 5; i < bytes.Length; i++)
         {
            filenameByteList[counter] = bytes[i];
            counter++;
         }
      }

      return encoder.GetString(filenameByteList);
   }

   /// <summary>
   /// Adds up each packet's length minus its 5-byte header; packets of 20 and 12 bytes give 15 + 7
   /// = 22. This sizes ParseFilename's buffer exactly.
   /// </summary>
   private int GetFilenameLength(List<byte[]> byteArrayList)
   {
      var length = 0;

      foreach (var byteArray in byteArrayList)
      {
         length += byteArray.Length - 5;
      }

      return length;
   }

   /// <summary>
   /// There is no empty check here, so a failed exchange sets CurrentFirmwareVersion to "".
   /// </summary>
   public async Task<string> GetCurrentFirmwareVersion()
   {
      CurrentFirmwareVersion =
         ParseCurrentFirmwareVersion(await WriteAndCheckResponse(BB702ACommands.GetCurrentFirmwareVersionCommand));
      return CurrentFirmwareVersion;
   }

   private string ParseCurrentFirmwareVersion(byte[] byteArray)
   {

      // Formats bytes 5 and 6 as hyphen-separated hex, so 01 and 0A give "01-0A". A reply that is
      // too short yields fewer bytes, or "", instead of throwing.
      return BitConverter.ToString(byteArray.Skip(5).Take(2).ToArray());
   }

   public async Task PlayKeySound()
   {
      await WriteWithoutResponse(BB702ACommands.PlayKeySoundCommand);
   }


   public async Task<byte[]> QueryBLESynchronizationStatus()
   {
      var response = await WriteAndCheckResponse(BB702ACommands.QueryBLESynchronizationStatus);

      // A 6-byte reply causes exactly one repeat of the same request, and the second reply
      // replaces the first whatever its length.
      if (response.Length == 6)
      {
         response = await WriteAndCheckResponse(BB702ACommands.QueryBLESynchronizationStatus);
      }

      if (response.Length == 0)
      {
         return [];
      }

      BLESynchronizationStatus = new BLESynchronizationStatus(response);

      return response;
   }

   /// <summary>
   /// Unlike the audio methods, an unlisted value here is ignored silently: nothing is sent and
   /// nothing is thrown.
   /// </summary>
   public async Task ConfigureMainSwitch(MainSwitchStatus mainSwitchStatus)
   {
      switch (mainSwitchStatus)
      {
         case MainSwitchStatus.Off:
            await WriteWithoutResponse(BB702ACommands.SetMainSwitchStatusToOff);
            break;
         case MainSwitchStatus.On:
            await WriteWithoutResponse(BB702ACommands.SetMainSwitchStatusToOn);
            break;
      }
   }
   public async Task ConfigureRockingChairOperatingMode(OperatingMode operatingMode)
   {
      switch (operatingMode)
      {
         case OperatingMode.Normal:
            await WriteWithoutResponse(BB702ACommands.SetOperatingModeToNormal);
            break;
         case OperatingMode.Sleep:
            await WriteWithoutResponse(BB702ACommands.SetOperatingModeToSleep);
            break;
      }
   }

   /// <summary>
   /// Takes a raw byte rather than SwingGearStatus. Only values 0 to 5 send a frame; any other
   /// value sends nothing.
   /// </summary>
   public async Task ConfigureSwingGear(byte gear)
   {
      switch (gear)
      {
         case 0:
            await WriteWithoutResponse(BB702ACommands.SetSwingGearToOff);
            break;
         case 1:
            await WriteWithoutResponse(BB702ACommands.SetSwingGearToFirstGear);
            break;
         case 2:
            await WriteWithoutResponse(BB702ACommands.SetSwingGearToSecondGear);
            break;
         case 3:
            await WriteWithoutResponse(BB702ACommands.SetSwingGearToThirdGear);
            break;
         case 4:
            await WriteWithoutResponse(BB702ACommands.SetSwingGearToFourthGear);
            break;
         case 5:
            await WriteWithoutResponse(BB702ACommands.SetSwingGearToFifthGear);
            break;
      }
   }

   /// <summary>
   /// BB702ACommands.SetTimingTime builds the frame from the value; this method applies no range
   /// check.
   /// </summary>
   public async Task ConfigureTimingTime(ushort timingTime)
   {
      await WriteWithoutResponse(BB702ACommands.SetTimingTime(timingTime));
   }

   public async Task ConfigureSwingState(SwingSwitchStatus swingSwitchStatus)
   {
      switch (swingSwitchStatus)
      {
         case SwingSwitchStatus.Off:
            await WriteWithoutResponse(BB702ACommands.SetSwingStateToOff);
            break;
         case SwingSwitchStatus.On:
            await WriteWithoutResponse(BB702ACommands.SetSwingStateToOn);
            break;
      }

   }
}
