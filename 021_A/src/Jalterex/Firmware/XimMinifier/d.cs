/*
 * Carries a minifier failure code inside an exception and defines the codes: zero for success and
 * a distinct negative value for each failure.
 */
using System;
using A;

#nullable disable
namespace Jalterex.Firmware.XimMinifier;

public class FirmwareMinifierException : Exception
{
	public FirmwareMinifierErrorCode ErrorCode { get; private set; }

	public FirmwareMinifierException(FirmwareMinifierErrorCode errorCode)
	{
		// Success is refused, so every constructed exception carries a failure code.
		if (errorCode == FirmwareMinifierErrorCode.Success)
		{
			throw new ArgumentException(EncodedStrings.InvalidErrorCodeMessage(), EncodedStrings.ErrorCodeParameterName());
		}
		ErrorCode = errorCode;
	}

	/// <summary>
	/// base.Message is the default exception text because no message is passed to the base
	/// constructor.
	/// </summary>
	public override string Message => string.Format(EncodedStrings.MessageFormat(), base.Message, ErrorCode);
}
public enum FirmwareMinifierErrorCode
{
	Success = 0,
	BufferNull = -1,
	SmallInputBuff = -2,
	BadHeaderMagic = -3,
	NoAnyValidRegion = -4,
	SmallOutbuffer = -5,
	Unexpected = -6,
	CalcAndMinifiedNotMatch = -7,
	OutbufSizeReached = -8,
	XimMaxSizeExceed = -9,
	BadContentOffset = -10,
	BadHeaderFileLen = -11,
	OffsetCheckFailed = -12,
	FileAlreadyMinified = -13,
	IncorrectStructPadding = -14
}
