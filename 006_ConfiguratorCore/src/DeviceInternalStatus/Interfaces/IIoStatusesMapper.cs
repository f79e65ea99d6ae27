/*
 * Maps status responses, IO items and an InternalStatus dictionary keyed by uint into
 * MappedIoStatuses. That dictionary is the same type IInternalStatusesMapper returns, and
 * tst100LockFunctionality is passed as a flag.
 */
using Configurator.LayoutModels.IoItems;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.DeviceInternalStatuses.ResponseMappers;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;

namespace Configurator.Core.DeviceInternalStatus.Interfaces;

public interface IIoStatusesMapper
{
    MappedIoStatuses Map(List<ResponseValueT<uint, StatusData>> response, IEnumerable<IoItem> ioItems, Dictionary<uint, InternalStatus> internalStatuses, bool tst100LockFunctionality);
}
