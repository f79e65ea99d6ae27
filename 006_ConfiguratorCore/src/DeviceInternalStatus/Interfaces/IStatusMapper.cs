/*
 * Maps status responses and IO items into a StatusesRaw. It takes in one call the flags that the
 * separate dout, internal status and IO mappers each take on their own.
 */
using Configurator.LayoutModels.IoItems;
using Configurator.Shared.DeviceInternalStatuses.Mappers;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;

namespace Configurator.Core.DeviceInternalStatus.Interfaces;

public interface IStatusMapper
{
    StatusesRaw Map(List<ResponseValueT<uint, StatusData>> response, IEnumerable<IoItem> ioItems, bool dynamicDoutsSupported, bool hardwareInfoContainsH3, bool tst100LockFunctionality, bool tat);
}
