/*
 * Hub through which clients attach to and detach from ports by name, with the port manager
 * tracking which connection holds which port. A successful connect adds the connection to a
 * SignalR group named after the port, so SendPortMessagesForGroupAsync reaches only clients
 * attached to that port; a successful disconnect removes it. When a connection drops, the port
 * manager is told to release it using the connection id alone.
 */
using Configurator.Core.Services.PortTracking;
using Configurator.Shared.Models;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Web;
using Microsoft.AspNetCore.SignalR;

namespace ConfiguratorReact.SignalR;

public class TerminalHub : Hub<ITerminalHub>, ITerminalHub, ITerminalHubPublisher
{
    private readonly IPortManager _portManager;

    public TerminalHub(IPortManager portManager)
    {
        _portManager = portManager;
    }

    public async Task<SerializableResult> ConnectToPortAsync(string portName)
    {
        // The result is wrapped in SerializableResult so its outcome can be returned to the client
        // as the invocation's return value.
        var connectResult = await _portManager.ConnectAsync(portName, Context.ConnectionId, CancellationToken.None);
        if (connectResult.IsSuccess)
        {
            await Groups.AddToGroupAsync(Context.ConnectionId, portName);
        }

        return new SerializableResult(connectResult);
    }

    public async Task<SerializableResult> DisconnectFromPortAsync(string portName)
    {
        var disconnectResult = await _portManager.DisconnectAsync(portName, Context.ConnectionId, CancellationToken.None);
        if (disconnectResult.IsSuccess)
        {
            await Groups.RemoveFromGroupAsync(Context.ConnectionId, portName);
        }

        return new SerializableResult(disconnectResult);
    }

    public Task SendPortAvailabilityEventAsync(string portName, PortAvailabilityEventType eventType)
        => Clients.All.SendPortAvailabilityEventAsync(portName, eventType);

    public Task SendPortMessagesForGroupAsync(string portName, IEnumerable<TerminalMessage> messages)
        => Clients.Group(portName).SendPortMessagesEventAsync(messages);

    public Task SendPortMessagesEventAsync(IEnumerable<TerminalMessage> messages)
        => Clients.All.SendPortMessagesEventAsync(messages);

    public override async Task OnDisconnectedAsync(Exception exception)
    {
        await _portManager.DisconnectAsync(Context.ConnectionId, CancellationToken.None);
        await base.OnDisconnectedAsync(exception);
    }
}
