/*
 * Turns a dictionary of numbered internal statuses into an FmbCellularStatus. A static table maps
 * each status id to a setter for one modem, network, traffic, record or SMS field. Map then adds
 * the socket list, which a separate SocketsMapper builds from the same input dictionary.
 */
using System;
using System.Collections.Generic;
using Configurator.Core.DeviceInternalStatus.Interfaces;
using Configurator.Core.DeviceInternalStatus.Mappers;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public class FmbCellularStatusMapper : FmbGenericStatusMapper<FmbCellularStatus, Action<FmbCellularStatus, InternalStatus>>
    {
        protected override IReadOnlyDictionary<uint, Action<FmbCellularStatus, InternalStatus>> StatusMappings => StatusMappingsTable;

        /// <summary>
        /// Static and shared by every instance, so a duplicate id in this initializer would make
        /// Dictionary.Add throw when the type is first used. The byte fields become 0 when Value is
        /// null, and Convert.ToInt32 also turns null into 0.
        /// </summary>
        private static readonly Dictionary<uint, Action<FmbCellularStatus, InternalStatus>> StatusMappingsTable = new()
        {
            { 0x200, (obj, value) => obj.ModemStatus = ((byte?)value.Value).GetValueOrDefault() },
            { 0x202, (obj, value) => obj.CurrentOperatorCode = Convert.ToInt32(value.Value) },
            { 0x203, (obj, value) => obj.SignalLevelStatus = ((byte?)value.Value).GetValueOrDefault() },
            { 0x204, (obj, value) => obj.NetworkStatus = ((byte?)value.Value).GetValueOrDefault() },
            { 0x220, (obj, value) => obj.SentDataB = Convert.ToInt32(value.Value) },
            { 0x221, (obj, value) => obj.ReceivedDataB = Convert.ToInt32(value.Value) },
            { 0x21D, (obj, value) => obj.SentRecordsCount = Convert.ToInt32(value.Value) },
            { 0x21E, (obj, value) => obj.LastRecordSendTimeSeconds = Convert.ToInt32(value.Value) },
            { 0x21F, (obj, value) => obj.LastServerResponseTimeSeconds = Convert.ToInt32(value.Value) },
            { 0x222, (obj, value) => obj.SentSmsCount = Convert.ToInt32(value.Value) },
            { 0x223, (obj, value) => obj.ReceivedSmsCount = Convert.ToInt32(value.Value) },
        };

        public override FmbCellularStatus Map(IDictionary<uint, InternalStatus> statuses)
        {
            // The base mapping runs first, and Sockets is assigned afterwards, so anything the
            // base step left in Sockets is replaced.
            var status = base.Map(statuses);

            ISocketsMapper socketsMapper = new SocketsMapper();
            status.Sockets = socketsMapper.Map(statuses);

            return status;
        }
    }
}
