/*
 * Subclasses raise a typed event, and this object is the sender.
 */
namespace Configurator.Core.Services;

public class ServiceEvent<T>
{
    public event EventHandler<T>? EventRaised;

    protected virtual void OnEventRaised(T e)
    {
        EventRaised?.Invoke(this, e);
    }
}
