using Communication.Debug;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models;

namespace Configurator.Core.Services.PortTracking;

/// <summary>
/// Sends each debug port message to the clients watching that port.
/// </summary>
public sealed class DebugPortPublisher
{
    private readonly string _portName;
    private readonly ITerminalHubPublisher _hubPublisher;
    private readonly CancellationToken _ct;

    public DebugPortPublisher(string portName, ITerminalHubPublisher hubPublisher, CancellationToken ct)
    {
        _portName = portName;
        _hubPublisher = hubPublisher;
        _ct = ct;
    }

    public void OnNext(DebugPacket packet)
    {
        if (!_ct.IsCancellationRequested)
        {
            _ = _hubPublisher.SendPortMessagesForGroupAsync(_portName, [new TerminalMessage(DateTime.Now, packet.Message, _portName)]);
        }
    }
}
