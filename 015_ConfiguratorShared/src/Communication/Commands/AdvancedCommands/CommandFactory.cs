/*
 * Builds AdvancedCommand frames and numbers them with a request counter kept per instance. Every
 * overload funnels into the last one. That method rejects payloads longer than a two-byte length
 * can state, asks ProtocolCommands for the reply to expect unless a reply id is passed in, and
 * then encodes the request id, length and CRC big-endian. The reply lookup uses whatever version
 * and feature flags the Update methods last set.
 */
using System;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Base.Extensions;
using Configurator.Base.Functional;
using Configurator.Shared.Conventions;

namespace Configurator.Shared.Communication.Commands.AdvancedCommands;

public sealed class CommandFactory
{
    private readonly ProtocolCommands ProtocolCommands = new();

    private int _requestId;
    /// <summary>
    /// Until UpdateProtocolVersion runs, this is null. A null version never ranks at or above a
    /// table row's version, so only a shared feature flag or an explicit reply id can then yield a
    /// command.
    /// </summary>
    private Version _protocolVersion;
    private StatusProtocolFeatures _statusProtocolFeatures;

    public void UpdateProtocolVersion(Version protocolVersion)
    {
        _protocolVersion = protocolVersion;
    }

    public void UpdateStatusProtocolFeatures(StatusProtocolFeatures statusProtocolFeatures)
    {
        _statusProtocolFeatures = statusProtocolFeatures;
    }

    public Maybe<AdvancedCommand> CreateCommand(ProtocolId protocolId, CommandId commandId, int timeoutOverride = 0)
    {
        return CreateCommand(protocolId, commandId, Array.Empty<byte>(), timeoutOverride);
    }

    public Maybe<AdvancedCommand> CreateCommand(CommandId commandId, int timeoutOverride = 0, ResponseId? responseId = null)
    {
        return CreateCommand(ProtocolId.Du, commandId, Array.Empty<byte>(), timeoutOverride, responseId);
    }

    public Maybe<AdvancedCommand> CreateCommand(CommandId commandId, byte[] payloadBytes, int timeout = 0, ResponseId? responseId = null)
    {
        return CreateCommand(ProtocolId.Du, commandId, payloadBytes, timeout, responseId);
    }

    public Maybe<AdvancedCommand> CreateCommand(ProtocolId protocolId, CommandId commandId, byte[] payloadBytes, int timeoutOverride = 0, ResponseId? responseId = null)
    {
        // 65,535 is the most the two-byte length field can hold, and longer payloads give Nothing.
        if (payloadBytes.Length > ushort.MaxValue)
        {
            return Maybe<AdvancedCommand>.Nothing;
        }

        var response = responseId ?? ProtocolCommands.Response(commandId, _protocolVersion, _statusProtocolFeatures);
        if (response is null)
        {
            return Maybe<AdvancedCommand>.Nothing;
        }

        // The counter goes up only after both checks pass, so rejected requests use no number. The
        // first command built carries 1, written as 00 00 00 01.
        _requestId++;

        var pid = protocolId.Value();
        var rid = EndianBitConverter.Big.GetBytes(_requestId);
        var cid = commandId.Value();
        // Example: a 300-byte payload gives the length bytes 01 2C.
        var len = EndianBitConverter.Big.GetBytes((ushort)payloadBytes.Length);
        var crc = EndianBitConverter.Big.GetBytes(Crc16.ComputeChecksum(PayloadToBufferConverter.CreateBuffer(payloadBytes, _requestId, commandId)));

        return new AdvancedCommand(protocolId: pid, requestId: rid, commandId: cid, payloadLength: len, payloadBytes: payloadBytes, crc: crc, expectedResponseId: response.Value, timeoutOverride: timeoutOverride);
    }
}
