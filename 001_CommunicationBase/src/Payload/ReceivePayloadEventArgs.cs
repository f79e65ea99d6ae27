/*
 * Carries one received payload and the channel byte it arrived on; the constructor rejects a null
 * payload array.
 */
using System;
using System.Diagnostics;

namespace Communication.Base.Payload;

[DebuggerDisplay("ReceivePayloadEventArgs Channel={Channel}, num of bytes = {PayloadBytes.Length}")]
public class ReceivePayloadEventArgs : EventArgs
{
    public ReceivePayloadEventArgs(byte channel, byte[] payloadBytes)
    {
        Channel = channel;
        PayloadBytes = payloadBytes ?? throw new ArgumentNullException(nameof(payloadBytes));
    }

    public byte Channel { get; }

    public byte[] PayloadBytes { get; }
}
