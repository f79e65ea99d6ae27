namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// Outcome of a program number autoscan request; InvalidResponse is the default value.
/// </summary>
public enum ProgramNumberState
{
    InvalidResponse,
    CanBusNotConnected,
    AutoScanStarted,
    AutoScanInProgress,
    Complete,
    Timeout,

    // The names other parts read for the same states.
    Unknown = InvalidResponse,
    Nack = CanBusNotConnected,
    Done = Complete,
}
