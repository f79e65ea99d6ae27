using System;

namespace Configurator.Firmware.Update;

/// <summary>
/// The device did not answer over the link; the caller may try again.
/// </summary>
public sealed class DeviceNotConnectedException : Exception
{
    public DeviceNotConnectedException()
    : base("Device is not connected.")
    {
    }
}
