namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

// File management replies are runs of fields: a 2-byte field id, a 1-byte type and the value.
// The parsers compare some ids with literals (4: expected packet count, 7: file id, 12: file
// size); the device's numbers for the ids below are not stated anywhere here, so they take
// distinct values beside those, and the file size of a download shares the file info's 12.

/// <summary>
/// Ids of the fields a file management reply carries.
/// </summary>
public enum DataType : short
{
    /// <summary>
    /// The first field of every reply: its value byte is the answer type.
    /// </summary>
    DataTransferProtocolStatus = 1,
    WithoutAckFramesCount = 3,
    DownloadFileSize = 12,
    DownloadCRC16 = 13,
    DataTransferProtocolId = 14,
}

/// <summary>
/// Id of the field that holds the reply's return code.
/// </summary>
public enum ParameterId : short
{
    Status = 2,
}

/// <summary>
/// Return codes of file management replies; only Success lets a parser read on.
/// </summary>
public enum ReturnCode : byte
{
    Success = 0,
    GeneralError = 1,
    FileAlreadyExists = 2,
    WrongParametersWerePassedToRequest = 3,
    ThereIsNotEnoughSpaceToUploadFile = 4,
    FileWasNotFound = 5,
    WrongDownloadPathWasSpecified = 6,
    OneOrMoreIncorrectParametersWerePassed = 7,
    RecordNotFound = 8,
}
