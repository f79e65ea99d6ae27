/*
 * Describes one result sent by the discovery loop: the device, its state and its connection type,
 * with PortName as the device's address.
 */
using System;
using Configurator.Base.Communication;

namespace Communication.Base.DiscoveringServices.Events;

public class PortChangedEventArgs : EventArgs
{
	public PortChangedEventArgs(DiscoveredDevice device, PortState state, ConnectionType connectionType)
	{
		DiscoveredDevice = device;
		State = state;
		ConnectionType = connectionType;
	}

	public DiscoveredDevice DiscoveredDevice { get; private set; }

	public string PortName => DiscoveredDevice.Address;

	public PortState State { get; private set; }

	public ConnectionType ConnectionType { get; private set; }
}

public delegate void PortChangedEventHandler(object sender, PortChangedEventArgs args);

public enum PortState
{
	/// <summary>
	/// Sent once per loop start, carrying DiscoveredDevice.NoDevice.
	/// </summary>
	Init,
	Arrived,
	Removed,
	/// <summary>
	/// Sent on every pass for each device still in the active set, and it waits for a fresh
	/// validity report.
	/// </summary>
	Unchanged
}
