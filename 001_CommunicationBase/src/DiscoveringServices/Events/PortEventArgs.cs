/*
 * Carries a listener's verdict on a device back to NotifyPortValidity. Ok adds the device to the
 * active set, Invalid removes it, and either one releases the pending check for a matching
 * connection type.
 */
using System;
using Configurator.Base.Communication;

namespace Communication.Base.DiscoveringServices.Events;

public enum PortEventType
{
	Invalid,
	Ok
}

public class PortEventArgs : EventArgs
{
	public PortEventArgs(
		DiscoveredDevice device,
		ConnectionType connectionType,
		PortEventType type)
	{
		DiscoveredDevice = device;
		ConnectionType = connectionType;
		Type = type;
	}

	public DiscoveredDevice DiscoveredDevice { get; private set; }

	public string PortName => DiscoveredDevice.Address;

	public ConnectionType ConnectionType { get; private set; }

	public PortEventType Type { get; private set; }
}
