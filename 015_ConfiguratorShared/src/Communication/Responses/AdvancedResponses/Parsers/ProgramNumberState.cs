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
}
