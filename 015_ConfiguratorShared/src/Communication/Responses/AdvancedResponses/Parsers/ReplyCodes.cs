namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// The one-byte reply to a program number read while the CAN auto scan runs.
/// </summary>
public enum ProgramNumberScanState : byte
{
    AutoScanStarted = 0,
    AutoScanInProgress = 1,
}

/// <summary>
/// Status byte of a data-locking CAN command; 16 is success and the failures follow it.
/// </summary>
public enum DataLockingCanCommandReturnCode : byte
{
    Success = 16,
    LockNotDiscovered,
    NoResponseFromLock,
    InvalidPassword,
    UnknownError,
}
