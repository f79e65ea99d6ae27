/*
 * Exception type whose only constructor gives a fixed failure message.
 */
using System;

namespace Configurator.Firmware.Update.Operations;

public sealed class FlashOperationFailedException : Exception
{
    public FlashOperationFailedException()
    : base("Flashing operation has failed.")
    {
    }
}
