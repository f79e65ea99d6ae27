namespace Configurator.Base.Asynchronous;

/// <summary>
/// Pushes values to every subscribed observer; Stop completes them all and clears the list.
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
        IObserver<T>[] observers;
        lock (_observers)
        {
            observers = _observers.ToArray();
            _observers.Clear();
        }

        foreach (var observer in observers)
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
