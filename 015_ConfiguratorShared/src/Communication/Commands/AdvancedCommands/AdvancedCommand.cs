/*
 * Holds one outgoing command frame both as its separate parts and as a single byte array that
 * joins them in wire order: protocol id, request id, command id, payload length, payload, CRC. The
 * joined array is built once in the constructor, and the parts are kept exactly as given. The type
 * does no encoding of its own, so callers such as CommandFactory must pass parts that are already
 * encoded. It also carries the reply id to wait for and a timeout override.
 */
using System;
using Configurator.Base.Communication.Commands;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;

namespace Configurator.Shared.Communication.Commands.AdvancedCommands;

public sealed class AdvancedCommand : ICommand
{
    /// <summary>
    /// Built once from the parts. The part arrays are stored as passed, so changing one later
    /// through its property leaves this array as it was.
    /// </summary>
    private readonly byte[] _bytes;
    private readonly byte[] _protocolId;
    private readonly byte[] _requestId;
    private readonly byte[] _commandId;
    private readonly byte[] _payloadLength;
    private readonly byte[] _payloadBytes;
    private readonly byte[] _crc;
    private readonly int _timeoutOverride;
    private readonly ResponseId _expectedResponseId;

    /// <summary>
    /// If any part is null, CreateArray throws ArgumentNullException, the constructor fails and no
    /// command is produced.
    /// </summary>
    public AdvancedCommand(byte[] protocolId, byte[] requestId, byte[] commandId, byte[] payloadLength, byte[] payloadBytes, byte[] crc, ResponseId expectedResponseId, int timeoutOverride = 0)
    {
        _protocolId = protocolId;
        _requestId = requestId;
        _commandId = commandId;
        _payloadLength = payloadLength;
        _payloadBytes = payloadBytes;
        _crc = crc;
        _expectedResponseId = expectedResponseId;
        _timeoutOverride = timeoutOverride;

        _bytes = CreateArray(protocolId, requestId, commandId, payloadLength, payloadBytes, crc);
    }

    public byte[] ProtocolId => _protocolId;

    public byte[] RequestId => _requestId;

    public byte[] CommandId => _commandId;

    public byte[] PayloadLength => _payloadLength;

    public byte[] PayloadBytes => _payloadBytes;

    public byte[] Crc => _crc;

    public int TimeoutOverride => _timeoutOverride; 

    public ResponseId ExpectedResponseId => _expectedResponseId;

    public byte[] Bytes => _bytes;

    private static byte[] CreateArray(byte[] protocolId, byte[] requestId, byte[] commandId, byte[] payloadLength, byte[] payloadBytes, byte[] crc)
    {
        if (protocolId == null) { throw new ArgumentNullException(nameof(protocolId)); }
        if (requestId == null) { throw new ArgumentNullException(nameof(requestId)); }
        if (commandId == null) { throw new ArgumentNullException(nameof(commandId)); }
        if (payloadLength == null) { throw new ArgumentNullException(nameof(payloadLength)); }
        if (payloadBytes == null) { throw new ArgumentNullException(nameof(payloadBytes)); }
        if (crc == null) { throw new ArgumentNullException(nameof(crc)); }

        // Example: parts of 1, 4, 2, 2, 3 and 2 bytes give a 14-byte array, with the parts
        // starting at offsets 0, 1, 5, 7, 9 and 12.
        var capacity = protocolId.Length
                     + requestId.Length
                     + commandId.Length
                     + payloadLength.Length
                     + payloadBytes.Length
                     + crc.Length;

        var result = new byte[capacity];

        var source = 0;
        Array.Copy(protocolId, 0, result, source, protocolId.Length);
        source += protocolId.Length;
        Array.Copy(requestId, 0, result, source, requestId.Length);
        source += requestId.Length;
        Array.Copy(commandId, 0, result, source, commandId.Length);
        source += commandId.Length;
        Array.Copy(payloadLength, 0, result, source, payloadLength.Length);
        source += payloadLength.Length;
        Array.Copy(payloadBytes, 0, result, source, payloadBytes.Length);
        source += payloadBytes.Length;
        Array.Copy(crc, 0, result, source, crc.Length);

        return result;
    }
}
