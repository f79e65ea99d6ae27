namespace Configurator.Shared.DeviceInternalStatuses.Douts
{
    /// <summary>
    /// ON is zero, so a default value reads as ON.
    /// </summary>
    public enum DoutState
    {
        ON,
        OFF
    }
}
