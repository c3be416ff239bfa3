using System;

namespace MobileCommander.Devices.BB702A;

public class BLESynchronizationStatus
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

   public BLESynchronizationStatus()
   {
      Bytes = [0x55, 0xF1, 0x01, 0x05, 0x08, 0x0, 0x01, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0];
      Parse();
   }

   private void Parse()
   {
      try
      {
         var hasMainSwitchStatus = Bytes[5];
         var hasOperatingMode = Bytes[6];
         var hasSwingGearStatus = Bytes[7];
         var hasTimingTime = new byte[2] { Bytes[8], Bytes[9] };
         var hasCountdownTimeRemaining = new byte[2] { Bytes[10], Bytes[11] };
         var hasSwingSwitchStatus = Bytes[12];

         MainSwitchStatus = (MainSwitchStatus)hasMainSwitchStatus;
         OperatingMode = (OperatingMode)hasOperatingMode;
         SwingGearStatus = (SwingGearStatus)hasSwingGearStatus;
         TimingTime = (ushort)(hasTimingTime[0] << 8 | hasTimingTime[1]);
         CountdownTimeRemaining = (ushort)(hasCountdownTimeRemaining[0] << 8 | hasCountdownTimeRemaining[1]);
         SwingSwitchStatus = (SwingSwitchStatus)hasSwingSwitchStatus;
      }
      catch (Exception e)
      {
         throw new FormatException($"Not a BLE synchronization status: {BitConverter.ToString(Bytes)}", e);
      }
   }
}
