/*
 * Holds one parsed snapshot of the swing's BLE status reply. The constructor stores the raw frame,
 * and Parse reads fixed offsets 5 through 12 into typed properties. Enum bytes are cast without
 * range checks, so an unlisted byte becomes an unnamed enum value instead of an error.
 */
using System;

namespace MobileCommander.Devices.BB702A;

public class BLESynchronizationStatus
{
   private byte[] _bytes;
   /// <summary>
   /// Setting Bytes after construction does not run Parse again, so the typed properties keep
   /// describing the original frame.
   /// </summary>
   public byte[] Bytes
   {
      get => _bytes;
      set
      {
         _bytes = value;
      }
   }

   public MainSwitchStatus MainSwitchStatus { get; set; }
   public OperatingMode OperatingMode { get; set; }
   public SwingGearStatus SwingGearStatus { get; set; }
   public ushort TimingTime { get; set; }
   public ushort CountdownTimeRemaining { get; set; }
   public SwingSwitchStatus SwingSwitchStatus { get; set; }


   public BLESynchronizationStatus(byte[] bytes)
   {
      Bytes = bytes;
      Parse();
   }

   /// <summary>
   /// Parses a built-in 14-byte frame so that the device has a status object before its first
   /// query.
   /// </summary>
   public BLESynchronizationStatus()
   {
      Bytes = [0x55, 0xF1, 0x01, 0x05, 0x08, 0x0, 0x01, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0];
      Parse();
   }

   /// <summary>
   /// Both ushort fields are big-endian; bytes 0x01 and 0x2C at offsets 8 and 9 give TimingTime
   /// 300. A frame shorter than 13 bytes fails on an index read, and that failure is rethrown as
   /// FormatException with the hex of the whole frame.
   /// </summary>
   private void Parse()
   {
      try
      {
         MainSwitchStatus = (MainSwitchStatus)Bytes[5];
         OperatingMode = (OperatingMode)Bytes[6];
         SwingGearStatus = (SwingGearStatus)Bytes[7];
         TimingTime = (ushort)(Bytes[8] << 8 | Bytes[9]);
         CountdownTimeRemaining = (ushort)(Bytes[10] << 8 | Bytes[11]);
         SwingSwitchStatus = (SwingSwitchStatus)Bytes[12];
      }
      catch (Exception e)
      {
         throw new FormatException($"Not a BLE synchronization status: {BitConverter.ToString(Bytes)}", e);
      }
   }
}
