/*
 * Publishes port availability changes and terminal messages for the terminal hub. One message
 * method is scoped by port name, while the other takes only the messages.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Configurator.Shared.Models;
using Configurator.Shared.Models.Enums;

namespace Configurator.Shared.MessagePublisher
{
    public interface ITerminalHubPublisher
    {
        Task SendPortAvailabilityEventAsync(string portName, PortAvailabilityEventType eventType);

        Task SendPortMessagesForGroupAsync(string portName, IEnumerable<TerminalMessage> messages);

        Task SendPortMessagesEventAsync(IEnumerable<TerminalMessage> messages);
    }
}
