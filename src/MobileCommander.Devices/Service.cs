/*
 * Wraps one GATT service and hands out Characteristic wrappers tied to the same device. Every call
 * asks the library again and builds new wrappers, so callers never share Characteristic state such
 * as its update queue.
 */
using MobileCommander.Devices.Interfaces;
using Plugin.BLE.Abstractions.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileCommander.Devices
{
    public class Service
    {
        /// <summary>
        /// Passed on to every Characteristic created here.
        /// </summary>
        public IBluetoothDevice Device { get; set; }
        public IService InnerService { get; set; }

        public Service(IBluetoothDevice device, IService service)
        {
            Device = device;
            InnerService = service;
        }

        public async Task<List<Characteristic>> GetCharacteristicsAsync()
        {
            List<Characteristic> characteristicList = [];

            foreach (ICharacteristic characteristic in await InnerService.GetCharacteristicsAsync())
            {
                characteristicList.Add(new Characteristic(Device, characteristic));
            }

            return characteristicList;
        }

        public async Task<Characteristic> GetCharacteristicAsync(Guid guid)
        {
            ICharacteristic characteristic = await InnerService.GetCharacteristicAsync(guid);
            return new Characteristic(Device, characteristic);
        }
    }
}
