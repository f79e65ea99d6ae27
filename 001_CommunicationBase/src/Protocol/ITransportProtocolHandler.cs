/*
 * Takes incoming bytes one chunk at a time, and offers a reset.
 */
using System;

namespace Communication.Base.Protocol;

public interface ITransportProtocolHandler
{
	void Reset();
	void ReceiveBytes(ReadOnlySpan<byte> chunk);
}
