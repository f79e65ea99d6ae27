/*
 * Dispatches each received payload by its channel byte to the handler registered for that channel,
 * falling back to an optional default handler. Missing handlers and exceptions thrown by a handler
 * are reported as text through the optional error action and are never rethrown, so one failing
 * channel does not stop the caller. Handlers are registered through the chainable
 * SetChannelHandler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EnsureThat;

namespace Communication.Base.Payload;

/// <summary>
/// A payload handler that routes the handling of the payload
/// the handler that was registered for this channel.
/// </summary>
public class PerChannelSwitchPayloadHandler : IPayloadHandler
{
    private readonly IPayloadHandler? _defaultHandler;
    private readonly Action<string>? _reportErrorAction;
    /// <summary>
    /// Holds one handler per channel byte; registering the same channel again replaces the earlier
    /// handler.
    /// </summary>
    private readonly Dictionary<byte, IPayloadHandler> _channelPayloadHandlers = new();

    public PerChannelSwitchPayloadHandler(IPayloadHandler? defaultHandler = null, Action<string>? reportErrorAction = null)
    {
        _defaultHandler = defaultHandler;
        _reportErrorAction = reportErrorAction;
    }

    /// <summary>
    /// Returns this so that registrations can be chained.
    /// </summary>
    public PerChannelSwitchPayloadHandler SetChannelHandler(byte channel, IPayloadHandler payloadHandler)
    {
        _channelPayloadHandlers[channel] = EnsureArg6.IsNotNull(payloadHandler, null, nameof(payloadHandler));
        return this;
    }
    
    public async Task ReceivePayloadAsync(byte channel, byte[] payloadBytes, CancellationToken ct)
    {
        if (!_channelPayloadHandlers.TryGetValue(channel, out var channelPayloadHandler))
        {
            channelPayloadHandler = _defaultHandler;
        }

        // With no channel handler and no default, the payload is dropped after an optional report.
        if (channelPayloadHandler == null)
        {
            _reportErrorAction?.Invoke(
                $"Couldn't process {payloadBytes.Length} " +
                $"bytes message to channel {channel} because there were no listeners on this channel.");
            return;
        }
        
        try
        {
            await channelPayloadHandler.ReceivePayloadAsync(channel, payloadBytes, ct);
        }
        catch (Exception e)
        {
            // Every exception, cancellation included, is swallowed here; without an error action
            // it is dropped silently.
            if (_reportErrorAction != null)
            {
                _reportErrorAction($"Got exception trying to pass {payloadBytes.Length} payload bytes to channel {channel} handler {channelPayloadHandler.GetType().Name}.");
                _reportErrorAction(e.ToString());
            }
        }
    }
}
