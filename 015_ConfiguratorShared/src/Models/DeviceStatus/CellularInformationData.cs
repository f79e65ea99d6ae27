/*
 * Converts a raw cellular status reported by a device into display-ready values: formatted traffic
 * text, colored badges, timestamps or warning badges, and localized socket names. The public
 * constructor hands the raw status and the new instance to a nested static mapper. The mapper
 * fills the fields shared by all raw statuses first, then the FT- or FMB-specific modem and signal
 * fields based on the runtime subtype. Raw byte counts are kept next to their formatted text so
 * totals can be summed as numbers. For any other subtype, modem status, signal level and modem
 * version stay null.
 */
using Configurator.Shared.DeviceInternalStatuses.Sockets;
using Configurator.Shared.Models.DeviceStatus.StatusFormatters;
using Configurator.StaticResources;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.Shared.Models.DeviceStatus
{
    public class CellularInformationData
    {
        public int CurrentOperatorCode { get; set; }
        public DateWithBadge LastRecordSend { get; set; }
        public DateWithBadge LastServerResponseTime { get; set; }
        public ColoredLabel ModemStatus { get; set; }
        public ColoredLabel NetworkStatus { get; set; }
        public string ReceivedData { get; set; }
        public long ReceivedDataRaw { get; set; }
        public long ReceivedSms { get; set; }
        public string SentData { get; set; }
        public long SentDataRaw { get; set; }
        public long SentRecordsCount { get; set; }
        public long SentSms { get; set; }
        public ColoredLabel SignalLevel { get; set; }
        public long SmsCount { get; set; }
        public IEnumerable<SocketInfo> Sockets { get; set; }
        public string TotalTraffic { get; set; }
        public string ModemVersion { get; set; }

        /// <summary>
        /// Leaves every property at its default (null or zero), with no mapping done.
        /// </summary>
        public CellularInformationData()
        {
        }

        /// <summary>
        /// The mapper reads members of the raw status directly, so a null argument fails on the
        /// first read; the mapper writes its results into this instance in place.
        /// </summary>
        public CellularInformationData(CellularStatus cellularRawStatus)
        {
            CellularInformationMapper.Map(cellularRawStatus, this);
        }

        private static class CellularInformationMapper
        {
            internal static void Map(CellularStatus cellularRawStatus, CellularInformationData cellularInformation)
            {
                cellularInformation.CurrentOperatorCode = cellularRawStatus.CurrentOperatorCode;
                cellularInformation.NetworkStatus = BadgeFormatter.GetNetworkStatusBadge(cellularRawStatus.NetworkStatus);
                cellularInformation.SentDataRaw = cellularRawStatus.SentDataB;
                cellularInformation.SentData = DataFormatter.GetBytes(cellularRawStatus.SentDataB);
                cellularInformation.ReceivedDataRaw = cellularRawStatus.ReceivedDataB;
                cellularInformation.ReceivedData = DataFormatter.GetBytes(cellularRawStatus.ReceivedDataB);
                // The total is summed from the raw byte counts and formatted once, because the
                // already formatted strings cannot be added; for example, 1000 sent and 500
                // received bytes pass 1500 to the formatter.
                cellularInformation.TotalTraffic = DataFormatter.GetBytes(cellularInformation.SentDataRaw + cellularInformation.ReceivedDataRaw);
                cellularInformation.SentRecordsCount = cellularRawStatus.SentRecordsCount;
                cellularInformation.LastRecordSend = new();

                // A timestamp of zero is treated as never sent, so a critical badge is shown and
                // Date is left unset; any non-zero value gets a formatted Date and no Badge.
                if (cellularRawStatus.LastRecordSendTimeSeconds == 0)
                {
                    cellularInformation.LastRecordSend.Badge = new()
                    {
                        Color = BadgeColors.Critical,
                        Label = Resources.NoRecordsSent
                    };
                }
                else
                {
                    cellularInformation.LastRecordSend.Date =
                        TimeStatusFormatter.TimestampTime(cellularRawStatus.LastRecordSendTimeSeconds);
                }

                // Uses the same zero-means-none rule as the last record time, but with a
                // no-response label.
                cellularInformation.LastServerResponseTime = new();

                if (cellularRawStatus.LastServerResponseTimeSeconds == 0)
                {
                    cellularInformation.LastServerResponseTime.Badge = new()
                    {
                        Color = BadgeColors.Critical,
                        Label = Resources.NoServerResponse
                    };
                }
                else
                {
                    cellularInformation.LastServerResponseTime.Date =
                        TimeStatusFormatter.TimestampTime(cellularRawStatus.LastServerResponseTimeSeconds);
                }

                cellularInformation.SentSms = cellularRawStatus.SentSmsCount;
                cellularInformation.ReceivedSms = cellularRawStatus.ReceivedSmsCount;
                // The SMS total is computed from the two counts just copied, so those assignments
                // must come before it.
                cellularInformation.SmsCount = cellularInformation.SentSms + cellularInformation.ReceivedSms;

                // Sockets is never null after mapping: a missing list becomes an empty sequence.
                cellularInformation.Sockets = FormatSockets(cellularRawStatus.Sockets);

                // Only these two subtypes fill modem status and signal level; any other
                // CellularStatus leaves them null.
                if (cellularRawStatus is FtCellularStatus ftCellularRawStatus)
                {
                    MapFt(ftCellularRawStatus, cellularInformation);
                }
                else if(cellularRawStatus is FmbCellularStatus fmbCellularRawStatus)
                {
                    MapFmb(fmbCellularRawStatus, cellularInformation);
                }
            }

            private static IEnumerable<SocketInfo> FormatSockets(IEnumerable<SocketsModelBase> sockets)
            {
                if (sockets == null)
                {
                    return Enumerable.Empty<SocketInfo>();
                }

                // ResourceManager.GetString returns null when no resource has that key, so the raw
                // type or socket text is shown unchanged in that case; ToList runs the lookups
                // once instead of on every enumeration.
                return sockets.Select(socket => new SocketInfo(
                    Resources.ResourceManager.GetString(socket.Type) ?? socket.Type,
                    Resources.ResourceManager.GetString(socket.Socket) ?? socket.Socket)).ToList();
            }

            private static void MapFt(FtCellularStatus ftCellularRawStatus, CellularInformationData cellularInformation)
            {
                // Only the FT branch sets ModemVersion; for FMB it stays null.
                cellularInformation.ModemVersion = ftCellularRawStatus.ModemVersion;
                cellularInformation.ModemStatus = BadgeFormatter.GetModemStatusBadge(ftCellularRawStatus.ModemPowerState);
                // The FT signal level is converted to byte before formatting, while the FMB value
                // on the FMB path is passed as it is.
                cellularInformation.SignalLevel = BadgeFormatter.GetSignalLevelBadge((byte)ftCellularRawStatus.SignalLevelStatus);
            }

            private static void MapFmb(FmbCellularStatus fmbCellularRawStatus, CellularInformationData cellularInformation)
            {
                // Modem status here comes from the FMB ModemStatus field rather than from a power
                // state as on the FT path.
                cellularInformation.ModemStatus = BadgeFormatter.GetModemStatusBadge(fmbCellularRawStatus.ModemStatus);
                cellularInformation.SignalLevel = BadgeFormatter.GetSignalLevelBadge(fmbCellularRawStatus.SignalLevelStatus);
            }
        }
    }
}
