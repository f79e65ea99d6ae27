/*
 * SignalR hub contract that adds port connect and disconnect calls, each returning a serializable
 * result, to the inherited publisher members.
 */
using System.Threading.Tasks;
using Configurator.Shared;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Web;

namespace ConfiguratorReact.SignalR
{
	public interface ITerminalHub : ITerminalHubPublisher
	{
		Task<SerializableResult> ConnectToPortAsync(string portName);
		Task<SerializableResult> DisconnectFromPortAsync(string portName);
	}
}
