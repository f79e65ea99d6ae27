/*
 * Fills an FtCellularStatus from STParameter messages. A static table keys setters by the
 * message's oneof case, and the StatusMappings override exposes it to the inherited generic
 * mapper. Each of the four cases writes only its own group of fields (modem state, monthly data
 * counters, sockets or modem version), so one status object can be filled from several parameters.
 */
using Configurator.Shared.DeviceInternalStatuses.Sockets;
using Configurator.Shared.Models.DeviceStatus;
using System;
using System.Collections.Generic;
using Jalterex.Tms.ProtoMessages;
using System.Linq;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public class FtCellularStatusMapper : FtGenericStatusMapper<FtCellularStatus, Action<FtCellularStatus, STParameter>>
    {
        private static readonly Dictionary<STParameter.ParamOneofCase, Action<FtCellularStatus, STParameter>>
            StatusMappingsTable = new()
            {
                {
                    STParameter.ParamOneofCase.ModemStatus, (cellularStatus, value) =>
                    {
                        cellularStatus.ModemPowerState = value.ModemStatus.Power;
                        // Convert.ToInt32 throws if the operator value can't be represented as an
                        // int.
                        cellularStatus.CurrentOperatorCode = Convert.ToInt32(value.ModemStatus.ModemOperator);
                        cellularStatus.SignalLevelStatus = value.ModemStatus.SignalLevel;
                    }
                },
                {
                    STParameter.ParamOneofCase.ModemDataStatus, (cellularStatus, value) =>
                    {
                        // Counters and timestamps are only widened to long, with no unit
                        // conversion.
                        cellularStatus.ReceivedSmsCount = Convert.ToInt64(value.ModemDataStatus.SmsReceivedMonthCnt);
                        cellularStatus.SentSmsCount = Convert.ToInt64(value.ModemDataStatus.SmsSentMonthCnt);
                        cellularStatus.SentDataB = Convert.ToInt64(value.ModemDataStatus.DataSentMonthBytes);
                        cellularStatus.ReceivedDataB = Convert.ToInt64(value.ModemDataStatus.DataReceivedMonthBytes);
                        // NetworkStatus keeps the GPRS-active value as a byte.
                        cellularStatus.NetworkStatus = Convert.ToByte(value.ModemDataStatus.GprsActive);
                        cellularStatus.SentRecordsCount = Convert.ToInt64(value.ModemDataStatus.RecordsSentCnt);
                        // The server response time comes from the last accepted record, and the
                        // send time comes from the last sent record.
                        cellularStatus.LastServerResponseTimeSeconds = Convert.ToInt64(value.ModemDataStatus.LastRecordAcceptedTs);
                        cellularStatus.LastRecordSendTimeSeconds = Convert.ToInt64(value.ModemDataStatus.LastRecordSentTs);
                    }
                },
                {
                    STParameter.ParamOneofCase.ModemSockets, (cellularStatus, value) =>
                    {
                        // Select is lazy, so Sockets holds a query that builds new FtSocketsModel
                        // objects from the message's socket list each time it is enumerated; the
                        // service is stored as its ToString text.
                        cellularStatus.Sockets = value.ModemSockets.Sockets.Select(socket => 
                            new FtSocketsModel(socket.IpAddress, socket.Port, socket.Service.ToString()) as SocketsModelBase);
                    }
                },
                {
                    STParameter.ParamOneofCase.ModemInfo, (cellularStatus, value) =>
                    {
                        // ModemInfo also feeds FtDeviceInfoStatusMapper, which takes the IMEI from
                        // the same message.
                        cellularStatus.ModemVersion = value.ModemInfo.Version;
                    }
                }
            };

        protected override IReadOnlyDictionary<STParameter.ParamOneofCase, Action<FtCellularStatus, STParameter>>
            StatusMappings => StatusMappingsTable;
    }
}
