namespace Configurator.Shared.Firmware.FirmwareUpdate.EventArgs;

/// <summary>
/// Raised to the caller of a firmware update as it moves on.
/// </summary>
public class FirmwareUpdatedEventArgs : System.EventArgs
{
}
