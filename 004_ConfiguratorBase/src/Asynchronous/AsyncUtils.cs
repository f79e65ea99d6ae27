namespace Configurator.Base.Asynchronous;

public static class AsyncUtils
{
    /// <summary>
    /// A source whose token cancels with the caller's token or after timeoutMs, whichever is first.
    /// </summary>
    public static CancellationTokenSource LimitByTimeout(this CancellationToken ct, int timeoutMs)
    {
        var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        cts.CancelAfter(timeoutMs);
        return cts;
    }
}
