namespace Configurator.Base.Asynchronous;

/// <summary>
/// Runs one asynchronous operation with a time limit. On timeout the operation's token is
/// cancelled, the operation is left behind and the given default value comes back; cancelling
/// the caller's token throws TaskCanceledException instead.
/// </summary>
public sealed class TaskRunnerWithTimeout
{
    private readonly int _timeoutMs;

    public TaskRunnerWithTimeout(int timeoutMs)
    {
        _timeoutMs = timeoutMs;
    }

    /// <summary>
    /// The last run finished within the time limit.
    /// </summary>
    public bool Succeeded { get; private set; }

    public bool TimedOut { get; private set; }

    /// <summary>
    /// An exception thrown by the operation within the time limit reaches the caller.
    /// </summary>
    public async Task<T> RunAsync<T>(Func<CancellationToken, Task<T>> func, CancellationToken ct, T defaultValue = default)
    {
        Succeeded = TimedOut = false;
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        var task = func(cts.Token);
        var delay = Task.Delay(_timeoutMs, ct);

        if (await Task.WhenAny(task, delay).ConfigureAwait(false) == task)
        {
            var result = await task.ConfigureAwait(false);
            Succeeded = true;
            return result;
        }

        cts.Cancel();
        // Throws TaskCanceledException when the caller's token ended the wait.
        await delay.ConfigureAwait(false);
        TimedOut = true;
        return defaultValue;
    }
}
