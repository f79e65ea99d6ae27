/*
 * Event data for the start of a flash operation stage; its text is the base class text followed by
 * " started".
 */
using Configurator.Firmware.Update.Operations;
 
namespace Configurator.Firmware.Update.Events;
 
public sealed class FlashOperationStartEventArgs : FlashOperationEventArgs
{
    public FlashOperationStartEventArgs(FlashOperationState state) : base(state)
    { }
    
    public override string ToString()
    {
        return base.ToString() + " started";
    }
}
