/*
 * Holds one parsed snapshot of the music status reply. The constructor keeps the raw frame and
 * Parse reads offsets 5 through 12 into enums and a track number. Enum bytes are cast directly, so
 * a byte outside an enum's members still parses without error.
 */
using System;

namespace MobileCommander.Devices.BB702A;

public class BluetoothMusicSynchronizationStatus
{
   private byte[] _bytes;
   /// <summary>
   /// Assigning Bytes later does not call Parse, so the parsed properties stay tied to the frame
   /// given to the constructor.
   /// </summary>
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

   /// <summary>
   /// Parses a built-in 14-byte frame so that the device's cached music status is non-null before
   /// its first query.
   /// </summary>
   public BluetoothMusicSynchronizationStatus()
   {
      Bytes = [0x55, 0x11, 0x01, 0x05, 0x08, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x1F];
      Parse();
   }

   /// <summary>
   /// AudioTrackNumber is big-endian from bytes 9 and 10, so 0x00 and 0x07 give track 7. A frame
   /// shorter than 13 bytes ends in a FormatException that carries the whole frame as hex.
   /// </summary>
   private void Parse()
   {
      try
      {
         CurrentMusicPlaybackState = (CurrentMusicPlaybackState)Bytes[5];
         AudioInputMode = (AudioInputMode)Bytes[6];
         PlaybackMode = (AudioPlaybackMode)Bytes[7];
         VolumeRange = (AudioVolumeControl)Bytes[8];
         AudioTrackNumber = (ushort)(Bytes[9] << 8 | Bytes[10]);
         ClassicBluetoothStatus = (ClassicBluetoothStatus)Bytes[11];
         UsbOnlineStatus = (UsbOnlineStatus)Bytes[12];
      }
      catch (Exception e)
      {
         throw new FormatException($"Not a Bluetooth music synchronization status: {BitConverter.ToString(Bytes)}", e);
      }
   }
}
