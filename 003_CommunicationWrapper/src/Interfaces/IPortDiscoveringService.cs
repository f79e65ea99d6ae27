using Communication.Base.DiscoveringServices.Events;

namespace CommunicationWrapper.Interfaces;

/// <summary>
/// Reports ports that arrive, stay or go. An observer checks each arrived or remaining port and
/// answers through NotifyPortValidity; discovery waits for that answer.
/// </summary>
public interface IPortDiscoveringService : IObservable<PortChangedEventArgs>
{
    void StartDiscoveringService();

    void StopDiscoveringService();

    void NotifyPortValidity(PortEventArgs e);
}
