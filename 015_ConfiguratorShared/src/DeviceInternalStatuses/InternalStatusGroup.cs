namespace Configurator.Shared.DeviceInternalStatuses
{
    /// <summary>
    /// Implicit values from zero after Internal; order fixes each number.
    /// </summary>
    public enum InternalStatusGroup
    {
        Internal = 0,
        DeviceInfo,
        GnssStatus,
        SatellitesVisible,
        SatellitesInUse,
        Location,
        GsmStatus,
        GprsTraffic,
        Records,
        SmsCount,
        Sockets,
        IoInfo,
        ObdLvcanInfo,
        Maintanence
    }
}
