/*
 * Reasons a version validation can fail, from Timeout and identification problems to a general
 * Error.
 */
namespace Configurator.Firmware.Update.Operators;

public enum ValidateVersionError
{
    Timeout,
    NotAllowedImei,
    NotAllowedVersion,
    NotAllowedUpdate,
    NotCompatible,
    WrongVersion,
    WrongDeviceId,
    WrongSpecId,
    IdentificationFailed,
    DifferentDeviceType,
    Error
}
