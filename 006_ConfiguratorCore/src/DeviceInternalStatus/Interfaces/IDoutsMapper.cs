/*
 * Maps a list of status responses into a collection of Dout objects, with dynamicDoutsSupported
 * passed in as a flag.
 */
using Configurator.Shared.DeviceInternalStatuses.Douts;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;

namespace Configurator.Core.DeviceInternalStatus.Interfaces;

public interface IDoutsMapper
{
    ICollection<Dout> Map(List<ResponseValueT<uint, StatusData>> responseValues, bool dynamicDoutsSupported);
}
