/*
 * Flag byte with request and acknowledge bits; both together give 3.
 */
using System;

namespace Communication.Base.Protocol;

[Flags]
public enum TmsBits : byte
{
	NoBit = 0,
	Req = 1 << 0,
	Ack = 1 << 1
}
