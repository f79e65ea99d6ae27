/*
 * Reports that a flash state returned false; IsError is true and the text ends in " failed".
 */
using Configurator.Firmware.Update.Operations;

namespace Configurator.Firmware.Update.Events;

public sealed class FlashOperationFailedEventArgs : FlashOperationEventArgs
{
    public FlashOperationFailedEventArgs(FlashOperationState state)
    : base(state)
    {
    }

    public override bool IsError => true;

    public override string ToString() => base.ToString() + " failed";
}
