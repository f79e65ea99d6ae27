using Configurator.Firmware.Update.Operators;
using Configurator.Shared.Firmware.FirmwareUpdate;

namespace Configurator.Firmware.Update.Reader;

/// <summary>
/// How an update ended, with any detail the device or link gave.
/// </summary>
public sealed record FirmwareUpdateResult(FirmwareUpdateResultType Type, string ErrorDetails)
{
    /// <summary>
    /// ErrorDetails is null unless a caller passes it; every factory below leaves it null.
    /// </summary>
    public static FirmwareUpdateResult WithType(FirmwareUpdateResultType type, string errorDetails = null) => new(type, errorDetails);

    public static FirmwareUpdateResult Ok() => WithType(FirmwareUpdateResultType.Ok);
    public static FirmwareUpdateResult Cancelled() => WithType(FirmwareUpdateResultType.Canceled);
    public static FirmwareUpdateResult InvalidFw() => WithType(FirmwareUpdateResultType.InvalidFw);
    public static FirmwareUpdateResult UpdateFailed() => WithType(FirmwareUpdateResultType.UpdatedFailed);
    public static FirmwareUpdateResult NotAcceptedUnknown() => WithType(FirmwareUpdateResultType.NotAcceptedUnknown);
    public static FirmwareUpdateResult FotaRunning() => WithType(FirmwareUpdateResultType.UartFotaRunning);
    public static FirmwareUpdateResult NoSdCard() => WithType(FirmwareUpdateResultType.UartNoSdCard);
    public static FirmwareUpdateResult AnotherPortRunning() => WithType(FirmwareUpdateResultType.UartAnotherPortRunning);
    public static FirmwareUpdateResult NoFreeSpace() => WithType(FirmwareUpdateResultType.UartNoFreeSpace);

    /// <summary>
    /// Error codes are grouped in pairs onto one result type. Any code not listed here, including
    /// ones added later, becomes NotAcceptedUnknown instead of throwing.
    /// </summary>
    public static FirmwareUpdateResult ConvertFromValidateVersionException(ValidateVersionException exception) => WithType(exception.Error switch
    {
        ValidateVersionError.Timeout or ValidateVersionError.IdentificationFailed => FirmwareUpdateResultType.CantReadWrite,
        ValidateVersionError.NotAllowedImei or ValidateVersionError.DifferentDeviceType => FirmwareUpdateResultType.InvalidImei,
        ValidateVersionError.NotAllowedVersion or ValidateVersionError.NotAllowedUpdate => FirmwareUpdateResultType.FwUpdateNotAllowed,
        ValidateVersionError.NotCompatible or ValidateVersionError.WrongVersion => FirmwareUpdateResultType.FwNotMatch,
        ValidateVersionError.WrongDeviceId => FirmwareUpdateResultType.NotAcceptedDevIdMismatch,
        ValidateVersionError.WrongSpecId => FirmwareUpdateResultType.NotAcceptedInvalidSpecId,
        _ => FirmwareUpdateResultType.NotAcceptedUnknown,
    });
}
