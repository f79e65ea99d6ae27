/*
 * Builds socket models from an InternalStatus dictionary keyed by uint, the same key shape
 * IInternalStatusesMapper produces.
 */
using Configurator.Shared.DeviceInternalStatuses.Sockets;

namespace Configurator.Core.DeviceInternalStatus.Interfaces;

public interface ISocketsMapper
{
    IEnumerable<SocketsModelBase> Map(IDictionary<uint, Shared.DeviceInternalStatuses.InternalStatus> response);
}
