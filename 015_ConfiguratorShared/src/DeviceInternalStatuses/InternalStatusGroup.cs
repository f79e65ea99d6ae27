/*
 * Status groups run from Internal = 0 to Maintanence = 13 in declared order, and the second block
 * gives other names to the same values. An alias equals its target, so Gps == GnssStatus is true,
 * and Enum.ToString on such a value may return either name.
 */
namespace Configurator.Shared.DeviceInternalStatuses
{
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
        Maintanence,

        // The names other parts read for the same groups.
        None = Internal,
        Gps = GnssStatus,
        GnssSv = SatellitesVisible,
        GnssInUse = SatellitesInUse,
        GpsInfo = Location,
        ModemFunctionality = GsmStatus,
        DataTransfer = GprsTraffic,
        DataSending = Records,
        SmsTransfer = SmsCount,
        Socket0 = Sockets,
        IoExternalStatuses = IoInfo,
        Obd = ObdLvcanInfo,
        Protocol = Maintanence
    }
}
