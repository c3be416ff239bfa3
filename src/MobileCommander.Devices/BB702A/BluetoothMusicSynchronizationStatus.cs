using System;

namespace MobileCommander.Devices.BB702A;

public class BluetoothMusicSynchronizationStatus
{
   private byte[] _bytes;
   public byte[] Bytes
   {
      get => _bytes;
      set
      {
         _bytes = value;
      }
   }
   public CurrentMusicPlaybackState CurrentMusicPlaybackState { get; set; }
   public AudioInputMode AudioInputMode { get; set; }
   public AudioPlaybackMode PlaybackMode { get; set; }
   public AudioVolumeControl VolumeRange { get; set; }
   public ushort AudioTrackNumber { get; set; }
   public ClassicBluetoothStatus ClassicBluetoothStatus { get; set; }
   public UsbOnlineStatus UsbOnlineStatus { get; set; }

   public BluetoothMusicSynchronizationStatus(byte[] bytes)
   {
      Bytes = bytes;
      Parse();
   }

   public BluetoothMusicSynchronizationStatus()
   {
      Bytes = [0x55, 0x11, 0x01, 0x05, 0x08, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x1F];
      Parse();
   }

   private void Parse()
   {
      try
      {
         var hasCurrentMusicPlaybackState = Bytes[5];
         var hasAudioInputMode = Bytes[6];
         var hasPlaybackMode = Bytes[7];
         var hasVolumeRange = Bytes[8];
         var hasAudioTrackNumber = new byte[2] { Bytes[9], Bytes[10] };
         var hasClassicBluetoothStatus = Bytes[11];
         var hasUsbOnlineStatus = Bytes[12];

         CurrentMusicPlaybackState = (CurrentMusicPlaybackState)(hasCurrentMusicPlaybackState);
         AudioInputMode = (AudioInputMode)hasAudioInputMode;
         PlaybackMode = (AudioPlaybackMode)hasPlaybackMode;
         VolumeRange = (AudioVolumeControl)hasVolumeRange;
         AudioTrackNumber = (ushort)(hasAudioTrackNumber[0] << 8 | hasAudioTrackNumber[1]);
         ClassicBluetoothStatus = (ClassicBluetoothStatus)hasClassicBluetoothStatus;
         UsbOnlineStatus = (UsbOnlineStatus)hasUsbOnlineStatus;
      }
      catch (Exception e)
      {
         throw new FormatException($"Not a Bluetooth music synchronization status: {BitConverter.ToString(Bytes)}", e);
      }
   }
}
