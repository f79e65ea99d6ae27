/*
 * Builds a combined Bluetooth device list for the connected device and hands it to the message
 * publisher, either from a repeating background loop or on demand. StartUpdating cancels any
 * earlier loop through the token source kept on the shared device's Bluetooth state, then starts a
 * loop that refreshes and waits five seconds. Each refresh copies the stored Bluetooth devices,
 * appends discovered and paired BT3 entries plus online beacons from the device status, translates
 * every entry for the device family and publishes the result. A one-slot semaphore lets only one
 * refresh run at a time, and a busy flag lets loop passes skip while a refresh runs.
 */
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutModels.Bluetooth.Beacons;
using Configurator.Shared;
using Configurator.Shared.Device;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.MessagePublisher;
using Localization;
using NLog;

namespace Configurator.Core.Services
{
    internal class BluetoothUpdateService : IBluetoothUpdateService
    {
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Pause between loop passes in milliseconds, 5 * 1000 = 5000.
        /// </summary>
        private const int BluetoothUpdateTimeout = 5 * 1000;

        private readonly CurrentDevice _currentDevice;
        private readonly IAsynchronousMessagePublisher _messagePublisher;
        private readonly IConfigurationTranslatorFactory _configurationTranslatorFactory;

        /// <summary>
        /// True only while a refresh holds the semaphore; loop passes read it to decide whether to
        /// skip.
        /// </summary>
        private bool _isUpdating = false;
        private readonly SemaphoreSlim _updateSemaphore = new(1);

        /// <summary>
        /// The token source is stored on the device's Bluetooth state, not in this service, so
        /// stopping acts on whatever loop was last registered there.
        /// </summary>
        private CancellationTokenSource BluetoothUpdateTS { get => _currentDevice.Bluetooth.BluetoothUpdateTS; set => _currentDevice.Bluetooth.BluetoothUpdateTS = value; }

        public BluetoothUpdateService(
            CurrentDevice currentDevice,
            IAsynchronousMessagePublisher messagePublisher,
            IConfigurationTranslatorFactory configurationTranslatorFactory)
        {
            _currentDevice = currentDevice;
            _messagePublisher = messagePublisher;
            _configurationTranslatorFactory = configurationTranslatorFactory;
        }

        public void StopUpdating()
        {
            // Expects a token source to already exist on the Bluetooth state.
            if (!BluetoothUpdateTS.IsCancellationRequested)
            {
                BluetoothUpdateTS.Cancel();
                // Blocks the calling thread for 50 ms after cancelling.
                Thread.Sleep(50);
            }
        }

        public void StartUpdating()
        {
            // Without a connection nothing is started and any running loop is left as is.
            if (!_currentDevice.Connected) return;

            StopUpdating();
            var cts = new CancellationTokenSource();
            BluetoothUpdateTS = cts;
            // The loop task is not awaited; it captures this token, so a later replacement of the
            // property does not redirect it.
            Task.Run(() => ExecuteUpdateAsync(cts.Token));
        }

        public async Task ForceUpdateAsync(CancellationToken ct)
        {
            if (!_currentDevice.Connected)
            {
                return;
            }

            // Passing force skips the busy check, so this call waits on the semaphore instead of
            // returning early.
            await ExecuteUpdateCoreAsync(ct, true);
        }

        private async Task ExecuteUpdateAsync(CancellationToken ct)
        {
            Log.Debug("Starting bluetooth devices update");
            while (_currentDevice.Connected && !ct.IsCancellationRequested)
            {
                await ExecuteUpdateCoreAsync(ct);
                // Cancelling during the delay throws OperationCanceledException, which ends the
                // loop task.
                await Task.Delay(BluetoothUpdateTimeout, ct);
            }
        }

        private async Task ExecuteUpdateCoreAsync(CancellationToken ct, bool force = false)
        {
            // A non-forced pass that finds a refresh in progress is dropped rather than queued.
            if (_isUpdating && !force) { return; }

            Log.Trace(() => $"Waiting to update bluetooth devices. IsUpdating: {_isUpdating}, Force: {force}");
            await _updateSemaphore.WaitAsync(ct);
            _isUpdating = true;
            try
            {
                Log.Trace("Updating bluetooth devices");
                // Copying keeps the entries appended below out of the stored device list.
                var bluetoothDevices = new List<BluetoothDevice>(_currentDevice.Bluetooth.BluetoothDevices);

                AddFoundBluetooth30Devices(bluetoothDevices);
                AddPairedBluetooth30Devices(bluetoothDevices);
                UpdateBeaconDevicesInfo(bluetoothDevices);

                foreach (var device in bluetoothDevices)
                {
                    device.Translate(_configurationTranslatorFactory.GetConfigurationTranslator(_currentDevice.DeviceFamily));
                }

                await _messagePublisher.UpdateBluetoothDevicesListAsync(bluetoothDevices, ct);
                Log.Trace(() => $"Bluetooth devices updated (found {bluetoothDevices.Count}, releasing semaphore");
            }
            finally
            {
                // Cleared before the release so the next holder starts with the flag reset.
                _isUpdating = false;
                _updateSemaphore.Release();
            }
        }

        private void AddFoundBluetooth30Devices(List<BluetoothDevice> bluetoothDevices)
        {
            foreach (var device in _currentDevice.Bluetooth.FoundDevices)
            {
                // Each entry records its position in the found list.
                bluetoothDevices.Add(BluetoothDevice.CreateBT3DiscoveredDevice("BT3Found", device.Name, device.Address, _currentDevice.Bluetooth.FoundDevices.IndexOf(device)));
            }
        }

        private void AddPairedBluetooth30Devices(List<BluetoothDevice> bluetoothDevices)
        {
            foreach (var device in _currentDevice.Bluetooth.PairedDevices)
            {
                bluetoothDevices.Add(BluetoothDevice.CreateBT3PairedDevice("BT3Paired", device.Name, device.Address, _currentDevice.Bluetooth.PairedDevices.IndexOf(device)));
            }
        }

        private void UpdateBeaconDevicesInfo(List<BluetoothDevice> bluetoothDevices)
        {
            // Beacons are added only when the current status is an FmbDeviceStatus.
            if (_currentDevice.CurrentStatuses is not FmbDeviceStatus deviceStatus) return;

            foreach (var beacon in deviceStatus.BeaconInformation.Beacons)
            {
                // Beacons of any other type are not added.
                if (beacon.BeaconType == BeaconType.EddyStone)
                {
                    bluetoothDevices.Add(BluetoothDevice.CreateEddystoneOnline("Eddystone", beacon));
                }

                if (beacon.BeaconType == BeaconType.IBeacon)
                {
                    bluetoothDevices.Add(BluetoothDevice.CreateIBeaconOnline("iBeacon", beacon));
                }
            }
        }
    }
}
