using Configurator.Shared.Device;

namespace Configurator.Core.Models;

/// <summary>
/// A SIM's state as the device names it (DeviceInfo.FmbSimStates); states compare by that name.
/// </summary>
public sealed record SimStatus(string State)
{
    public static readonly SimStatus Working = new(DeviceInfo.FmbSimStates.Working);
}
