/*
 * Runs an async operation against a timer and turns the outcome into a Result or Maybe. Three
 * overloads start `func` with the token of a private CancellationTokenSource and race it against
 * `Task.Delay(timeout, ct)`; if the operation is still running when the race ends, that source is
 * cancelled and a failure carrying `timeoutMessage` is returned. The Maybe overload hands the work
 * to TaskRunnerWithTimeout instead.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Base.Asynchronous;
using Configurator.Shared.Web;

namespace Configurator.Base.Functional;

public static class ResultTimeoutExtension
{
    public static async Task<Result> ExecuteWithTimeout(Func<CancellationToken, Task<Result>> func, int timeout, string timeoutMessage, CancellationToken ct, string errorTitle = null)
    {
        using var cts = new CancellationTokenSource();

        var taskResult = func(cts.Token);
        // WhenAny does not rethrow when the delay is cancelled, so a cancelled `ct` ends the wait
        // early and is reported as a timeout.
        await Task.WhenAny(taskResult, Task.Delay(timeout, ct));

        // The check is on the operation's task itself rather than on which task won, so an
        // operation that finished just as the delay ended still counts as completed.
        if (!taskResult.IsCompleted)
        {
            cts.Cancel();
            return Result.Fail(timeoutMessage, errorTitle);
        }

        return await taskResult;
    }

    public static async Task<Maybe<T>> ExecuteWithTimeout<T>(Func<CancellationToken, Task<Maybe<T>>> func, int timeoutMs, CancellationToken ct) where T : class
    {
        try
        {
            var taskRunner = new TaskRunnerWithTimeout(timeoutMs);
            var result = await taskRunner.RunAsync(func, ct, default(Maybe<T>));
            // Anything other than a success reported by the runner, such as a timeout, becomes an
            // empty Maybe.
            return taskRunner.Succeeded ? result : null;
        }
        catch (TaskCanceledException)
        {
            return null;
        }
    }
    
    public static async Task<Result<T>> ExecuteWithTimeout<T>(Func<CancellationToken, Task<Result<T>>> func, int timeout, string timeoutMessage, CancellationToken ct)
    {
        using var cts = new CancellationTokenSource();

        var taskResult = func(cts.Token);
        await Task.WhenAny(taskResult, Task.Delay(timeout, ct));

        if (!taskResult.IsCompleted)
        {
            cts.Cancel();
            return Result.Fail<T>(timeoutMessage);
        }

        return await taskResult;
    }

    public static async Task<Result<T>> ExecuteWithTimeout<T>(Func<CancellationToken, Task<T>> func, int timeout, string timeoutMessage, CancellationToken ct)
    {
        using var cts = new CancellationTokenSource();

        var taskResult = func(cts.Token);
        await Task.WhenAny(taskResult, Task.Delay(timeout, ct));

        if (!taskResult.IsCompleted)
        {
            cts.Cancel();
            return Result.Fail<T>(timeoutMessage);
        }

        // Awaiting rethrows any exception from `func` instead of wrapping it in a failed Result.
        return Result.Ok(await taskResult);
    }
}
