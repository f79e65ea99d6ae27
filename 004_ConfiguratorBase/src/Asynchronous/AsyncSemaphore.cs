namespace Configurator.Base.Asynchronous;

/// <summary>
/// A lock that one holder at a time enters, either waiting asynchronously or only trying.
/// </summary>
public sealed class AsyncSemaphore
{
    private readonly SemaphoreSlim _semaphore = new(1, 1);

    public Task WaitAsync() => _semaphore.WaitAsync();

    /// <summary>
    /// Enters without waiting; false when another holder is inside.
    /// </summary>
    public bool TryWait() => _semaphore.Wait(0);

    public void Release() => _semaphore.Release();
}
