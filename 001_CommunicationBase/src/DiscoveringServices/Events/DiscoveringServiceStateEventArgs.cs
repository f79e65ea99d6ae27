/*
 * Offers exactly two shared instances, Run and Stop, each created on first access; the private
 * constructor prevents others. DiscoveringServiceBase switches on State, so callers pass these
 * instances instead of constructing new ones.
 */
using System;

namespace Communication.Base.DiscoveringServices.Events;

public sealed class DiscoveringServiceStateEventArgs : EventArgs
{
	private static DiscoveringServiceStateEventArgs? _run;
	private static DiscoveringServiceStateEventArgs? _stop;

	public static DiscoveringServiceStateEventArgs Run => _run ??= new DiscoveringServiceStateEventArgs(DiscoveringServiceState.Run);

	public static DiscoveringServiceStateEventArgs Stop => _stop ??= new DiscoveringServiceStateEventArgs(DiscoveringServiceState.Stop);

	public DiscoveringServiceState State { get; }

	private DiscoveringServiceStateEventArgs(DiscoveringServiceState state)
	{
		State = state;
	}
}

public enum DiscoveringServiceState
{
	Stop,
	Run
}
