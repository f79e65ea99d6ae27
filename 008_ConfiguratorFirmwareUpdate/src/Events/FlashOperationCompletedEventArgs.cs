/*
 * Wraps a flash state in an event argument whose text form ends in " completed".
 */
using Configurator.Firmware.Update.Operations;

namespace Configurator.Firmware.Update.Events;

public sealed class FlashOperationCompletedEventArgs : FlashOperationEventArgs
{
    public FlashOperationCompletedEventArgs(FlashOperationState state)
    : base(state)
    {
    }

    public override string ToString() => base.ToString() + " completed";
}
