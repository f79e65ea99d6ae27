/*
 * Maps status responses into a dictionary of InternalStatus keyed by uint. hardwareInfoContainsH3
 * is required, and deviceFamilyTAT defaults to false.
 */
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;

namespace Configurator.Core.DeviceInternalStatus.Interfaces;

public interface IInternalStatusesMapper
{
    Dictionary<uint, InternalStatus> Map(IEnumerable<ResponseValueT<uint, StatusData>> response, bool hardwareInfoContainsH3, bool deviceFamilyTAT = false);
}
