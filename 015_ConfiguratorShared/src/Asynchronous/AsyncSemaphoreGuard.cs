/*
 * Runs an asynchronous operation only after taking a slot from one shared AsyncSemaphore, and
 * hands the slot back when the operation finishes or throws, so all callers of one guard instance
 * share that semaphore's limit. One overload takes a factory that creates the task inside the
 * slot, and the other takes a task that has not been started yet.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Configurator.Base.Asynchronous;
using Configurator.Logging.Base;

namespace Configurator.Shared.Asynchronous;

public sealed class AsyncSemaphoreGuard
{
    private readonly ILogger _logger;
    private readonly AsyncSemaphore _semaphore = new();

    public AsyncSemaphoreGuard(ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.GetLogger(this);
    }

    public async Task<T> RunAsync<T>(Func<Task<T>> function, [CallerMemberName] string caller = "")
    {
        _logger.Trace(() => $"{caller} trying to enter semaphore guard.");
        await _semaphore.WaitAsync().ConfigureAwait(false);

        _logger.Trace(() => $"{caller} entered semaphore guard.");
        try
        {
            return await function();
        }
        finally
        {
            _logger.Trace(() => $"{caller} exited semaphore guard.");
            _semaphore.Release();
        }
    }

    public async Task<T> RunAsync<T>(Task<T> task, [CallerMemberName] string caller = "")
    {
        _logger.Trace(() => $"{caller} trying to enter semaphore guard.");
        await _semaphore.WaitAsync().ConfigureAwait(false);

        _logger.Trace(() => $"{caller} entered semaphore guard.");
        try
        {
            // The task must be unstarted, because Start on a running or finished task throws; the
            // finally block still gives the slot back.
            task.Start();
            return await task.ConfigureAwait(false);
        }
        finally
        {
            _logger.Trace(() => $"{caller} exited semaphore guard.");
            _semaphore.Release();
        }
    }
}
