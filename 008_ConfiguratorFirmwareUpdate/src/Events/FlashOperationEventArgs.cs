/*
 * Base event argument that holds the flash state every notification refers to; subclasses override
 * IsError and extend the text form.
 */
using System;

using Configurator.Firmware.Update.Operations;

namespace Configurator.Firmware.Update.Events;

public abstract class FlashOperationEventArgs : EventArgs
{
    protected FlashOperationEventArgs(FlashOperationState state)
    {
        State = state;
    }

    public FlashOperationState State
    {
        get;
    }

    public virtual bool IsError => false;

    public override string ToString() => State.ToString();
}
