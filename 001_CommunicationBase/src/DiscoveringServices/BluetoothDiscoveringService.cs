/*
 * Lists the adapter's paired devices on a thread-pool thread and turns each accepted one into a
 * DiscoveredDevice of address and name, which the base loop compares with its active set about
 * once a second. The client is created lazily on first discovery, and only if the enabled check
 * passes. That check runs once and its result is kept for the life of the object. Subclasses
 * supply both the client and the enabled test.
 */
using Communication.Base.DiscoveringServices.Events;
using Configurator.Base.Communication;
using Configurator.Logging.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace Communication.Base.DiscoveringServices;

public abstract class BluetoothDiscoveringService : DiscoveringServiceBase
{
	private readonly Lazy<BluetoothClient?> _bluetoothClient;

	private bool? _isEnabled;

	protected override int WaitBetweenDiscoveringMs => 1000;

	protected BluetoothDiscoveringService(
		ILoggerFactory loggerFactory) : base(ConnectionType.BlueTooth, loggerFactory)
	{
		_bluetoothClient = new Lazy<BluetoothClient?>(() =>
		{
			if (!IsEnabled()) {
				return null;
			}

			return CreateBluetoothClient();
		});
	}

	protected abstract BluetoothClient CreateBluetoothClient();

	protected override bool IsEnabled()
	{
		// Caches the first answer, so a later change in adapter state is not seen by this
		// instance.
		return _isEnabled ??= IsEnabledCore();
	}

	protected abstract bool IsEnabledCore();

	protected override Task<HashSet<DiscoveredDevice>> DiscoverDeviceListCore(CancellationToken cancellationToken)
	{
		// The token only stops the work from starting; the paired-device enumeration itself does
		// not observe it.
		return Task.Run(DiscoverDeviceList, cancellationToken);
	}

	private HashSet<DiscoveredDevice> DiscoverDeviceList()
	{
		// A null client means disabled, so an empty set is returned and the base loop reports
		// every active device as removed.
		if (_bluetoothClient.Value != null) {
			return _bluetoothClient.Value
				.PairedDevices
				.Where(AcceptDevice)
				.Select(device => new DiscoveredDevice(device.DeviceAddress.ToString(), device.DeviceName))
				.ToHashSet();
		}

		return new HashSet<DiscoveredDevice>();
	}

	private static bool AcceptDevice(BluetoothDeviceInfo device)
	{
		// The service class must equal exactly the three flags combined, so a device that also
		// advertises any other service class is rejected.
		return device.Authenticated && device.ClassOfDevice.Service == (ServiceClass.Telephony | ServiceClass.Audio | ServiceClass.Positioning);
	}
}
