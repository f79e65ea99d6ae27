/*
 * Sends the same port availability and port message events as TerminalHub, but through the hub
 * context, so services outside a hub invocation can push them to all clients or to the group named
 * after a port.
 */
using Configurator.Shared.Models;
using Configurator.Shared.Models.Enums;
using Microsoft.AspNetCore.SignalR;
using Configurator.Shared.MessagePublisher;

namespace ConfiguratorReact.SignalR;

public class TerminalHubPublisher : ITerminalHubPublisher
{
    private readonly IHubContext<TerminalHub, ITerminalHub> _terminalHubContext;

    public TerminalHubPublisher(IHubContext<TerminalHub, ITerminalHub> terminalHubContext)
    {
        _terminalHubContext = terminalHubContext;
    }

    public Task SendPortAvailabilityEventAsync(string portName, PortAvailabilityEventType eventType) =>
        _terminalHubContext.Clients.All.SendPortAvailabilityEventAsync(portName, eventType);

    /// <summary>
    /// Reaches only connections that joined the port's group in TerminalHub.ConnectToPortAsync.
    /// </summary>
    public Task SendPortMessagesForGroupAsync(string portName, IEnumerable<TerminalMessage> messages) =>
        _terminalHubContext.Clients.Group(portName).SendPortMessagesEventAsync(messages);

    public Task SendPortMessagesEventAsync(IEnumerable<TerminalMessage> messages) =>
        _terminalHubContext.Clients.All.SendPortMessagesEventAsync(messages);
}
