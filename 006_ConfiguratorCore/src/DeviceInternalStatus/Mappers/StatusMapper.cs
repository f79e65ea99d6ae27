/*
 * Splits one list of raw device responses into the internal, beacon, dout and IO status
 * collections of a StatusesRaw. Each collection comes from its own mapper, created once per
 * StatusMapper with concrete types and kept for its lifetime.
 */
using Configurator.Core.DeviceInternalStatus.Interfaces;
using Configurator.Core.DeviceInternalStatus.Parsers;
using Configurator.LayoutModels.IoItems;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.DeviceInternalStatuses.Mappers;
using System.Collections.Generic;

namespace Configurator.Core.DeviceInternalStatus.Mappers
{
    public class StatusMapper : IStatusMapper
    {
        private readonly IInternalStatusesMapper _internalStatusMapper;
        private readonly IDoutsMapper _doutsMapper;
        private readonly IBeaconsMapper _beaconsMapper;
        private readonly IIoStatusesMapper _ioStatusMapper;

        /// <summary>
        /// The beacons mapper gets its own BeaconParser here; no mapper is injected, so replacing
        /// one means editing this constructor.
        /// </summary>
        public StatusMapper()
        {
            _internalStatusMapper = new InternalStatusesMapper();
            _doutsMapper = new DoutsMapper();
            _beaconsMapper = new BeaconsMapper(new BeaconParser());
            _ioStatusMapper = new IoStatusesMapper();
        }

        public StatusesRaw Map(
            List<ResponseValueT<uint, StatusData>> response,
            IEnumerable<IoItem> ioItems,
            bool dynamicDoutsSupported,
            bool hardwareInfoContainsH3,
            bool tst100LockFunctionality,
            bool tat)
        {
            StatusesRaw statusesRaw = new();

            // Internal statuses are mapped first because the IO mapper below reads the same
            // dictionary; each flag goes only to the mapper that takes it.
            Dictionary<uint, InternalStatus> internalStatuses = _internalStatusMapper.Map(response, hardwareInfoContainsH3, tat);
            statusesRaw.InternalStatuses = internalStatuses;
            statusesRaw.BeaconsStatuses = _beaconsMapper.Map(response);
            statusesRaw.DoutsStatuses = _doutsMapper.Map(response, dynamicDoutsSupported);
            statusesRaw.IoStatuses = _ioStatusMapper.Map(response, ioItems, internalStatuses, tst100LockFunctionality);

            return statusesRaw;
        }
    }
}
