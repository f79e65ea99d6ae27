/*
 * Returns a connection manager in a Result; by default it asks for an initialized one with no
 * connection type given.
 */
using Configurator.Base.Communication;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.CommandExecutors;

public interface IConnectionManagerUser
{
    Result<IConnectionManager> Get(bool initialized = true, ConnectionType? connectionType = null);
}
