namespace Configurator.Firmware.Update.Reader;

/// <summary>
/// Ok is the default value; every other member names a reason boot mode was refused.
/// </summary>
public enum UartBootModeStatusType
{
    Ok,
    FotaRunning,
    NoSdCard,
    AnotherPortRunning,
    NoFreeSpace,

    // The names the firmware update and the status readers use for the same statuses.
    Undefined = Ok,
    Unknown = Ok,
    FotaUpgrade = FotaRunning,
    SdCardErr = NoSdCard,
    OtherUpgrade = AnotherPortRunning
}
