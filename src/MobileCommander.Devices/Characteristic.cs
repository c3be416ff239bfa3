/*
 * Wraps one GATT characteristic and turns its notifications into state that callers can wait on.
 * NotifyValueUpdated, attached by StartUpdates, moves Value into PreviousValue, stores the new
 * value, queues it and raises NotifyUpdate. WaitForUpdate polls Value for a change, while
 * WaitForUpdatePacketized drains the queue to assemble a multi-packet reply. StartUpdates must
 * therefore run before either of them can see data.
 */
using MobileCommander.Devices.Interfaces;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MobileCommander.Devices
{
    public delegate void OnNotifyUpdateEventHandler(object? sender, byte[] bytes);
    public class Characteristic
    {
        public event OnNotifyUpdateEventHandler? NotifyUpdate;
        public IBluetoothDevice Device { get; set; }
        public ICharacteristic InnerCharacteristic { get; set; }
        public byte[] Value { get; private set; } = [];
        public byte[] PreviousValue { get; private set; } = [];
        /// <summary>
        /// Filled by every notification; only WaitForUpdatePacketized removes entries.
        /// </summary>
        private readonly ConcurrentQueue<byte[]> _updates = new();

        public Characteristic(IBluetoothDevice device, ICharacteristic characteristic)
        {
            Device = device;
            InnerCharacteristic = characteristic;
        }

        public virtual void OnNotifyUpdate(object? sender, byte[] bytes)
        {
            NotifyUpdate?.Invoke(sender, bytes);
        }

        private void NotifyValueUpdated(object? sender, CharacteristicUpdatedEventArgs args)
        {
            // PreviousValue is set first so WaitForUpdate can compare the old array with the new
            // one.
            PreviousValue = Value;
            Value = args.Characteristic.Value;
            _updates.Enqueue(Value);
            OnNotifyUpdate(this, Value);
        }
        public async Task StartUpdates()
        {
            // Without CanUpdate nothing is attached, and waits on this wrapper run until they time
            // out. Removing the handler before adding it keeps a single handler when this is
            // called again.
            if (InnerCharacteristic.CanUpdate)
            {
                InnerCharacteristic.ValueUpdated -= NotifyValueUpdated;
                InnerCharacteristic.ValueUpdated += NotifyValueUpdated;
                await InnerCharacteristic.StartUpdatesAsync();
            }
        }
        public async Task StopUpdates()
        {
            if (InnerCharacteristic.CanUpdate)
            {
                InnerCharacteristic.ValueUpdated -= NotifyValueUpdated;
                await InnerCharacteristic.StopUpdatesAsync();
            }
        }
        public async Task<byte[]> WaitForUpdate(int millisecondsMaxWaitTime = 5000)
        {
            int waitTime = 0;
            int delay = 100;
            // Compares array references, not contents, polling every 100 ms. With the default 5000
            // it sleeps at most 50 times, then returns whatever Value holds.
            while (Value == PreviousValue)
            {
                await Task.Delay(delay);
                waitTime += delay;
                if (waitTime >= millisecondsMaxWaitTime)
                    break;
            }
            return Value;
        }
        public async Task<List<byte[]>> WaitForUpdatePacketized(int byteFlagIndex, byte startByte, byte midByte, byte endByte, int timeoutInSeconds = 10)
        {
            List<byte[]> packets = [];
            TimeSpan timeout = TimeSpan.FromSeconds(timeoutInSeconds);
            DateTime start = DateTime.Now;

            // Wait for the first packet to be sent; every update is queued, so none is missed or taken twice
            byte[]? packet;
            // A failed dequeue leaves packet null and short-circuits the index check. Dequeued
            // packets whose flag is not startByte are dropped. byteFlagIndex must lie inside every
            // packet, or the indexing throws.
            while (!_updates.TryDequeue(out packet) || packet[byteFlagIndex] != startByte)
            {
                if (DateTime.Now - start >= timeout)
                {
                    Console.WriteLine("Timeout reached.");
                    break;
                }
                await Task.Delay(100);
            }
            if (packet?[byteFlagIndex] == startByte)
                packets.Add(packet);

            // Mid packets are kept, a null packet means the queue was empty and waits 100 ms, and
            // any other flag is dropped at once. Both loops measure from the same start, so a
            // timeout in the first loop ends this one at its first check.
            while (packet?[byteFlagIndex] != endByte)
            {
                if (DateTime.Now - start >= timeout)
                {
                    Console.WriteLine("Timeout reached.");
                    break;
                }
                if (_updates.TryDequeue(out packet) && packet[byteFlagIndex] == midByte)
                    packets.Add(packet);
                else if (packet == null)
                    await Task.Delay(100);
            }

            if (packet?[byteFlagIndex] == endByte)
                packets.Add(packet);

            return packets;
        }
        public async Task<byte[]> Read()
        {
            // Stays empty when the characteristic cannot be read.
            byte[] readBytes = [];

            if (InnerCharacteristic.CanRead)
            {
                (byte[] bytes, _) = await InnerCharacteristic.ReadAsync();
                readBytes = bytes;
            }

            return readBytes;
        }
        /// <summary>
        /// Does nothing, and raises no error, when the characteristic is not writable.
        /// </summary>
        public async Task Write(byte[] bytes)
        {
            if (InnerCharacteristic.CanWrite)
                await InnerCharacteristic.WriteAsync(bytes);
        }
    }
}
