namespace Configurator.Base.Asynchronous;

/// <summary>
/// Pushes values to every subscribed observer; Stop tells them the current run has ended. Observers
/// stay subscribed until they dispose their subscription, so a restarted service reaches them again.
/// </summary>
public abstract class ObservableService<T> : IObservable<T>
{
    private readonly List<IObserver<T>> _observers = new();

    public IDisposable Subscribe(IObserver<T> observer)
    {
        lock (_observers)
        {
            _observers.Add(observer);
        }

        return new Subscription(this, observer);
    }

    protected void Send(T value)
    {
        foreach (var observer in Snapshot())
        {
            observer.OnNext(value);
        }
    }

    protected void Stop()
    {
        foreach (var observer in Snapshot())
        {
            observer.OnCompleted();
        }
    }

    private IObserver<T>[] Snapshot()
    {
        lock (_observers)
        {
            return _observers.ToArray();
        }
    }

    private sealed class Subscription(ObservableService<T> service, IObserver<T> observer) : IDisposable
    {
        public void Dispose()
        {
            lock (service._observers)
            {
                service._observers.Remove(observer);
            }
        }
    }
}
