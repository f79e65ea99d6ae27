/*
 * Sends one packet's bytes and then waits up to a fixed 20000 ms for the expected reply pattern,
 * ignoring the timeout argument for that read. The constructor selects the pattern: Ack matches
 * the 0x06 character anywhere, and AckWithC requires 0x06 followed by C. Any other type throws
 * NotSupportedException when the operation is built.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using CommunicationWrapper.LinkExtensionMethods;

using Configurator.Firmware.Update.Packets;

namespace Configurator.Firmware.Update.Operations;

public sealed partial class TransmitPacketOperation : Operation<bool>
{
    private readonly PacketBuffer _packet;
    private readonly Regex _regex;

    [GeneratedRegex("\u0006C", RegexOptions.Compiled | RegexOptions.CultureInvariant)]
    private static partial Regex GenerateAckWithCRegex();

    [GeneratedRegex("\x6", RegexOptions.Compiled | RegexOptions.CultureInvariant)]
    private static partial Regex GenerateAckRegex();

    private static readonly Regex Regex1 = GenerateAckWithCRegex();
    private static readonly Regex Regex2 = GenerateAckRegex();

    public TransmitPacketOperation(PacketBuffer packet, PacketOperationResult type)
    {
        _packet = packet;
        _regex = SelectResponseExpression(type);
    }

    public override async Task<bool> TryExecute(Communication.Base.Interfaces.ILink link, Device device, int timeout, CancellationToken cancellationToken)
    {
        var buffer = _packet.Buffer;
        var sendedLength = 0;
        while (sendedLength < buffer.Length)
        {
            var result = await link.WriteAsync(buffer, sendedLength, buffer.Length, timeout, cancellationToken);
            // A successful write adds the whole buffer length, so one successful write ends the
            // loop; a failed write returns false at once.
            if (result)
            {
                sendedLength += buffer.Length;
            }
            if (!result)
            {
                return false;
            }
        }

        var match = await link.ReadRegexAsync(_regex, 20000, cancellationToken);

        return match is not null;
    }

    private static Regex SelectResponseExpression(PacketOperationResult type) => type switch
    {
        PacketOperationResult.Ack => Regex2,
        PacketOperationResult.AckWithC => Regex1,
        _ => throw new NotSupportedException(),
    };
}
