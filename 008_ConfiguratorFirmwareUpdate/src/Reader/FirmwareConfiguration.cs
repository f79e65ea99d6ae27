using System;

namespace Configurator.Firmware.Update.Reader;

/// <summary>
/// What one update takes: the firmware file and the identity of the device it is meant for.
/// BlueNrg marks an image for the Bluetooth chip.
/// </summary>
public sealed record FirmwareConfiguration(string FilePath, string IMEI, Version FirmwareVersion, bool SupportXimMinification, bool BlueNrg);
