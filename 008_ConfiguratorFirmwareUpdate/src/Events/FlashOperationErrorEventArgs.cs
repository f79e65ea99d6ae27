/*
 * Carries the exception that interrupted a flash state; it always reports as an error, and its
 * text appends the exception message in backticks.
 */
using System;

using Configurator.Firmware.Update.Operations;

namespace Configurator.Firmware.Update.Events;

public sealed class FlashOperationErrorEventArgs : FlashOperationEventArgs
{
    public FlashOperationErrorEventArgs(FlashOperationState state, Exception exception)
    : base(state)
    {
        Exception = exception;
    }

    public override bool IsError => true;

    public Exception Exception
    {
        get;
    }

    public override string ToString() => base.ToString() + " error: `" + Exception.Message + "`";
}
