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
    NoFreeSpace
}
