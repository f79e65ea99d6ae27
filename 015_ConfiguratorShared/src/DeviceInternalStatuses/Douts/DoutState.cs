namespace Configurator.Shared.DeviceInternalStatuses.Douts
{
    /// <summary>
    /// Active is zero, so a default value reads as Active.
    /// </summary>
    public enum DoutState
    {
        Active,
        Inactive
    }
}
