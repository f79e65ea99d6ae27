/*
 * Carries a connection type and whether its discovery is running or stopped, both set once in the
 * constructor.
 */
using Configurator.Base.Communication;

namespace Communication.Base.DiscoveringServices.Events;
using System;

public class DiscoveringEventArgs : EventArgs
{
	public DiscoveringEventArgs(ConnectionType connectionType, DiscoveringState discoveringState)
	{
		ConnectionType = connectionType;
		DiscoveringState = discoveringState;
	}

	public ConnectionType ConnectionType { get; private set; }

	/// <summary>
	/// Gets the discovering state.
	/// </summary>
	public DiscoveringState DiscoveringState { get; private set; }
}

public enum DiscoveringState
{
	Running,
	Stopped
}
