/*
 * Specialises the base device for one device model whose BLE service exposes a notify
 * characteristic and a write characteristic, both identified by 16-bit short UUIDs. Each exchange
 * first resolves the service and both characteristics afresh, subscribes to notifications and
 * starts updates. It then writes the request, waits for the reply and stops updates in a finally
 * block. Notifications are also forwarded to DeviceNotificationReceived through OnNotifyUpdate.
 * GetTemperatureReading listens without writing, decodes two bytes of the notification into
 * degrees Celsius, and optionally converts the result to Fahrenheit.
 */
using Plugin.BLE.Abstractions.Contracts;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace MobileCommander.Devices.DMT4760B
{
    public class DMT4760BBluetoothDevice : BaseBluetoothDevice
    {
        // Service GUID and Characteristic GUID. Use these later to set the servie and characteristics
        // these are the transmit and write UUIDs
        private const int _serviceGuidPartial = 0xFFF0;
        private const int _notifyGuidPartial = 0xFFF1;
        private const int _writeGuidPartial = 0xFFF2;
        // Expected device name matched with the actual device found over BLE operations
        private const string _expectedDeviceName = "DMT-4760b";

        public DMT4760BBluetoothDevice(IDevice innerDevice) : base(innerDevice)
        {
            // UuidFromPartial expands each short ID into a full 128-bit UUID on the Bluetooth base
            // UUID.
            ServiceGuid = Plugin.BLE.Abstractions.Extensions.GuidExtension.UuidFromPartial(_serviceGuidPartial);
            NotifyCharacteristicGuid = Plugin.BLE.Abstractions.Extensions.GuidExtension.UuidFromPartial(_notifyGuidPartial);
            WriteCharacteristicGuid = Plugin.BLE.Abstractions.Extensions.GuidExtension.UuidFromPartial(_writeGuidPartial);
            ExpectedDeviceName = _expectedDeviceName;
        }

        /// <summary>
        /// Use the IDevice to find the service by GUID and the characteristics by GUID
        /// </summary>
        /// <returns></returns>
        internal async Task SetServiceAndCharacteristics()
        {
            // Every call creates new Service and Characteristic wrappers, so each exchange starts
            // with an empty update queue and a fresh Value. If the service is not found, the
            // characteristic lookups fail with an exception.
            Service = await GetServiceByGuid(ServiceGuid);
            WriteCharacteristic = await GetCharacteristicByGuid(Service, WriteCharacteristicGuid);
            NotifyCharacteristic = await GetCharacteristicByGuid(Service, NotifyCharacteristicGuid);

        }

        public static string GetExpectedDeviceName() { return _expectedDeviceName; }

        private async Task<byte[]> WriteAndCheckResponseWithExpectation(byte[] requestBytes, byte[] expectedResponseStartBytes)
        {
            try
            {
                await SetServiceAndCharacteristics();

                // Removing before adding keeps a single forwarding handler on the characteristic.
                NotifyCharacteristic!.NotifyUpdate -= OnNotifyUpdate;
                NotifyCharacteristic!.NotifyUpdate += OnNotifyUpdate;
                try
                {
                    // Updates start before the write so that a reply arriving at once is not
                    // missed.
                    await NotifyCharacteristic!.StartUpdates();

                    await WriteCharacteristic!.Write(requestBytes);

                    byte[] response = await NotifyCharacteristic!.WaitForUpdate();

                    return response;
                }
                finally
                {
                    await NotifyCharacteristic!.StopUpdates();
                }

            }
            catch (Exception)
            {
                // Any failure, including one in StopUpdates, yields an empty array instead of an
                // exception.
                return [];
            }
        }

        /// <summary>
        /// Runs the same exchange as the method above. A timed-out wait returns the fresh wrapper's
        /// initial empty Value.
        /// </summary>
        private async Task<byte[]> WriteAndCheckResponse(byte[] requestBytes)
        {
            try
            {
                await SetServiceAndCharacteristics();

                NotifyCharacteristic!.NotifyUpdate -= OnNotifyUpdate;
                NotifyCharacteristic!.NotifyUpdate += OnNotifyUpdate;
                try
                {
                    await NotifyCharacteristic!.StartUpdates();

                    await WriteCharacteristic!.Write(requestBytes);

                    byte[] response = await NotifyCharacteristic!.WaitForUpdate();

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
        /// Unlike the other exchanges this method has no catch, so lookup, write or stop failures
        /// reach the caller. The reply is collected by WaitForUpdatePacketized with its default
        /// 10-second timeout.
        /// </summary>
        private async Task<List<byte[]>> WriteAndCheckPacketized(byte[] requestBytes, int byteFlagIndex, byte startByte, byte midByte, byte endByte)
        {
            await SetServiceAndCharacteristics();

            NotifyCharacteristic!.NotifyUpdate -= OnNotifyUpdate;
            NotifyCharacteristic!.NotifyUpdate += OnNotifyUpdate;
            try
            {
                await NotifyCharacteristic!.StartUpdates();

                await WriteCharacteristic!.Write(requestBytes);

                List<byte[]> response = await NotifyCharacteristic!.WaitForUpdatePacketized(byteFlagIndex, startByte, midByte, endByte);

                return response;
            }
            finally
            {
                await NotifyCharacteristic!.StopUpdates();
            }
        }

        /// <summary>
        /// Failures raise DeviceUnknownException instead of throwing.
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
        private void OnNotifyUpdate(object? sender, byte[] bytes)
        {
            OnDeviceNotificationReceived(bytes);
        }

        /// <summary>
        /// Waits for a notification without sending a request; failures give an empty array.
        /// </summary>
        private async Task<byte[]> GetNotifyUpdate(int millisecondsMaxWaitTime = 5000)
        {
            try
            {
                await SetServiceAndCharacteristics();

                NotifyCharacteristic!.NotifyUpdate -= OnNotifyUpdate;
                NotifyCharacteristic!.NotifyUpdate += OnNotifyUpdate;
                try
                {
                    await NotifyCharacteristic!.StartUpdates();

                    byte[] response = await NotifyCharacteristic!.WaitForUpdate(millisecondsMaxWaitTime);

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

        public async Task<float> GetTemperatureReading(bool fahrenheit = false)
        {
                // Waits up to 90 seconds for a notification. An empty result from a failure or a
                // timeout passes the all-zero test, since All is true for no elements, and gives
                // 0.
                byte[] bytes = await GetNotifyUpdate(90000);

                if (bytes.All(b => b == 0)) 
                    return 0;
                
                // Takes the bytes at indexes 7 and 8. A notification shorter than 9 bytes yields
                // fewer than two, and the parser then throws an ArgumentException that is not
                // caught here.
                byte[] middleTwo = bytes.Skip(7).Take(2).ToArray();

                float temperatureReading = ParseTemperatureReadingToCelsius(middleTwo);
                if (fahrenheit)
                    temperatureReading = ConvertToFahrenheit(temperatureReading);

                return temperatureReading;
        }

        private float ParseTemperatureReadingToCelsius(byte[] byteArray)
        {
            if (byteArray == null || byteArray.Length != 2)
                throw new ArgumentException("Byte array must be exactly 2 bytes long.");

            // Joins both bytes as 16 bits with the first byte high, drops the top two bits, and
            // reads the remaining 14 as hundredths of a degree. Example: 0x09, 0xC4 gives
            // 0000100111000100, then 00100111000100 = 2500, so 25.00. 0xC9, 0xC4 gives the same
            // result, because the dropped bits are ignored. The largest value is 16383, or 163.83.
            string binaryString = string.Join("", byteArray.Select(b => Convert.ToString(b, 2).PadLeft(8, '0')));
            string significantBits = binaryString.Substring(2);
            int decimalValue = Convert.ToInt32(significantBits, 2);
            float temperature = decimalValue / 100.0f;

            return temperature;
        }

        private float ConvertToFahrenheit(float celsius)
        {
            // Example: 25 °C gives 25 × 9 / 5 + 32 = 77.
            float fahrenheit = (celsius * 9f / 5f) + 32;
            return fahrenheit;
        }
    }
}
