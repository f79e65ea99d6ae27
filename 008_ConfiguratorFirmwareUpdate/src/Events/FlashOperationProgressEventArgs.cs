/*
 * Reports data-transmission progress as a zero-based index, a total count and a derived whole
 * percentage.
 */
using Configurator.Firmware.Update.Operations;

namespace Configurator.Firmware.Update.Events;

public sealed class FlashOperationProgressEventArgs : FlashOperationEventArgs
{
    public FlashOperationProgressEventArgs(FlashOperationState state, int index, int count)
    : base(state)
    {
        Index = index;
        Count = count;
        // The percentage uses integer division on index + 1; for example, index 0 of 3 gives 33
        // and index 2 of 3 gives 100. A count of zero is shown as 100.
        Percentage = count != 0 ? (100 * (index + 1) / count) : 100;
    }

    public int Index
    {
        get;
    }

    public int Count
    {
        get;
    }

    public int Percentage
    {
        get;
    }

    public override string ToString() => $"{base.ToString()} progress {Percentage}% ({Index + 1}/{Count})";
}
