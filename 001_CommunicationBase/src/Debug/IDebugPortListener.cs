using Communication.Base.Interfaces;
using Communication.Base.Protocol;

namespace Communication.Debug;

/// <summary>
/// Decodes a device's debug output into DebugPackets.
/// </summary>
public interface IDebugPortListener : IEventBasedProtocolHandler<DebugPacket>
{
    /// <summary>
    /// Asks the device on the just opened link which build it runs and resolves that build's
    /// message table.
    /// </summary>
    Task InitAfterConnectedToPortAsync(ILink link, CancellationToken ct);

    Task ResolveMessageTableAsync(MessageTableInfo tableInfo);
}
