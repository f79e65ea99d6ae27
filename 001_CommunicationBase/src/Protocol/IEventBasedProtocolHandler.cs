/*
 * A transport handler that raises an event for each packet of type TPacket, passing itself as the
 * sender.
 */
namespace Communication.Base.Protocol;

public interface IEventBasedProtocolHandler<TPacket> : ITransportProtocolHandler
{
	// delegate declaration
	public delegate void OnPacketReceivedHandler(IEventBasedProtocolHandler<TPacket> sender, TPacket packet);

	event OnPacketReceivedHandler OnPacketReceived;
}
