namespace Configurator.Core.Communication.Events;

/// <summary>
/// Raised as a record read moves through the states below.
/// </summary>
public delegate void ReadRecordsEventHandler(object sender, ReadRecordsEventArgs args);

/// <summary>
/// The state the record read has reached.
/// </summary>
public class ReadRecordsEventArgs(ReadRecordsState state) : EventArgs
{
    public ReadRecordsState State { get; } = state;
}

/// <summary>
/// The three count members carry record totals, not phases of the transfer.
/// </summary>
public enum ReadRecordsState
{
    Error,
    Initializing,
    Transmiting,
    TransmittionEnd,
    /// <summary>
    /// Xfile size in record count at the start of transmition.
    /// </summary>
    TotalRecordsCount,
    /// <summary>
    /// Record count that failed to read during transmition.
    /// </summary>
    CorruptedRecordsCount,
    /// <summary>
    /// Record count that was successfully read during transmition.
    /// </summary>
    ValidRecordsCount,
}
