/*
 * Declares an asynchronous discovery callback type and the byte-backed enums that the BB702A
 * device and its status parsers share. The status classes cast reply bytes straight to these
 * types, so each member's numeric value decides how a frame is read. Changing a value therefore
 * changes which state a reply byte maps to. A byte that matches no member still casts without
 * error and yields an unnamed value.
 */
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.BLE.Abstractions.Extensions;

namespace MobileCommander.Devices
{
   /// <summary>
   /// Returns Task, unlike the void delegates in IBluetoothDevice, so a handler can do asynchronous
   /// work.
   /// </summary>
   public delegate Task DeviceDiscoveredEventHandler(object sender, Plugin.BLE.Abstractions.EventArgs.DeviceEventArgs args);
}

namespace MobileCommander.Devices.BB702A
{
   #region BB702A

   public enum AudioInputMode : byte
   {
      Local = 0x00,
      USB = 0x01,
      MobilePhone = 0x02,
      /// <summary>
      /// Can come out of a parsed music status, but ConfigureAudioInputMode has no command for it
      /// and throws.
      /// </summary>
      Idle = 0xFF
   };

   public enum AudioPlaybackControl : byte
   {
      TemporaryPlayback = 0x00,
      StartPlaying = 0x01,
      PreviousSong = 0x11,
      NextSong = 0x12
   }

   public enum AudioPlaybackMode : byte
   {
      SingleLoop = 0x00,
      ListLoop = 0x01,
      RandomPlay = 0x02
   };

   public enum AudioVolumeControl : byte
   {
      Off = 0x00,
      FirstGear = 0x01,
      SecondGear = 0x02,
      ThirdGear = 0x03,
      FourthGear = 0x04,
      FifthGear = 0x05,
      SixthGear = 0x06,
      SeventhGear = 0x07,
      EighthGear = 0x08,
      NinthGear = 0x09
   };

   public enum ClassicBluetoothStatus : byte
   {
      NotConnected = 0x00,
      Connected = 0x01
   }

   public enum CurrentMusicPlaybackState : byte
   {
      Stopped = 0x00,
      Playing = 0x01
   };

   public enum MainSwitchStatus : byte
   {
      Off = 0x00,
      On = 0x01
   }

   public enum OperatingMode : byte
   {
      /// <summary>
      /// There is no zero member, so default(OperatingMode) or a status byte of 0 is not a named
      /// value.
      /// </summary>
      Normal = 0x01,
      Sleep = 0x02
   };

   public enum SwingGearStatus : byte
   {
      Off = 0x00,
      FirstGear = 0x01,
      SecondGear = 0x02,
      ThirdGear = 0x03,
      FourthGear = 0x04,
      FifthGear = 0x05
   }

   public enum SwingSwitchStatus : byte
   {
      Off = 0x00,
      On = 0x01
   };

   public enum UsbOnlineStatus : byte
   {
      /// <summary>
      /// Online is 0 and Offline is 1, the reverse of the On/Off pattern used by the other enums
      /// here.
      /// </summary>
      Online = 0x00,
      Offline = 0x01
   }
   #endregion
}
