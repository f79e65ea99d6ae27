/*
 * Accepts one payload's bytes, tagged with a channel number, asynchronously.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Communication.Base.Payload;

public interface IPayloadHandler
{
	Task ReceivePayloadAsync(byte channel, byte[] payloadBytes, CancellationToken ct);
}
