/*
 * Adds awaitable combinators to Result, Result<T>, Maybe<T> and plain tasks so that asynchronous
 * steps can be chained. Each method first awaits its source, then uses IsFailure/IsSuccess or a
 * predicate to decide whether to run the callback. It returns the original result, the callback's
 * result, or a newly built failure. Most OnBoth overloads run their callback whatever the outcome;
 * Conditional branches on a predicate; Ensure turns a false predicate into a failure; Try turns
 * thrown exceptions into a null or failed return; OnFailure acts only after a failure.
 */
using Configurator.Shared.Web;

namespace Configurator.Base.Functional;

public static class TaskResultExtensions
{
    /// <summary>
    /// Task.FromResult is already completed, so awaiting it adds no asynchronous delay.
    /// </summary>
    public static async Task<Result<T>> ToTaskResult<T>(this T value) =>
        await Task.FromResult(Result.Ok(value));

    /// <summary>
    /// An empty Maybe becomes a failure carrying errorMessage; otherwise its value is wrapped as a
    /// success.
    /// </summary>
    public static async Task<Result<T>> ToTaskResult<T>(this Maybe<T> maybe, string errorMessage) where T : class
    {
        if (maybe.HasNoValue)
			return await Task.FromResult(Result.Fail<T>(errorMessage));

		return await Task.FromResult(Result.Ok(maybe.Value));
    }

    /// <summary>
    /// If the awaited task throws, the exception propagates instead of becoming a failed Result.
    /// </summary>
    public static async Task<Result<T>> ToTaskResult<T>(this Task<T> value) => 
        Result.Ok(await value);

    public static async Task<TResult> MapAsync<TSource, TResult>(this Task<TSource> @this, Func<TSource, Task<TResult>> fn)
    {
        var x = await @this;
        return await fn(x);
    }

    public static async Task<TResult> MapAsync<TSource, TResult>(this TSource @this, Func<TSource, Task<TResult>> fn) =>
        await fn(@this);

    public static async Task<TResult> MapAsync<TSource, TResult>(this Task<TSource> @this, Func<TSource, TResult> fn) =>
        fn(await @this);

    /// <summary>
    /// Both steps always run; the first failure wins, e.g. fail then ok returns the first failure,
    /// and ok then fail returns func's failure.
    /// </summary>
    public static async Task<Result> OnBoth(
        this Task<Result> resultTask,
        Func<Task<Result>> func)
    {
        var result = await resultTask;
        var result1 = await func();
        return result.IsFailure ? result : result1;
    }

    public static async Task<Result> OnBoth(
        this Task<Result> resultTask,
        Action action)
    {
        var result = await resultTask;
        action();
        return result;
    }

    public static async Task<Result<T>> OnBoth<T>(
        this Task<Result<T>> resultTask,
        Action action)
    {
        var result = await resultTask;
        action();
        return result;
    }

    public static async Task<T> OnBoth<T>(
        this Task<T> resultTask,
        Action action)
    {
        var result = await resultTask;
        action();
        return result;
    }

    /// <summary>
    /// Unlike most OnBoth overloads, func is skipped when the awaited result failed, and that
    /// failure is returned as is.
    /// </summary>
    public static async Task<Result> OnBoth<T>(
        this Task<Result<T>> resultTask,
        Func<Task<Result>> func)
    {
        Result<T> data = await resultTask;
        return data.IsFailure ? data : await func();
    }

    public static async Task<T> OnBoth<T>(
        this Task<Result> resultTask,
        Func<Result, Task<T>> func)
    {
        Result data = await resultTask;
        return await func(data);
    }

    public static async Task<Result> OnBoth(
        this Task<Result> resultTask,
        Action<Result> action)
    {
        Result data = await resultTask;
        action(data);
        return data;
    }

    /// <summary>
    /// action runs after func, even when either result failed; the returned value follows the same
    /// first-failure-wins rule as the two-step overload.
    /// </summary>
    public static async Task<Result> OnBoth(
        this Task<Result> resultTask,
        Func<Task<Result>> func,
        Action action)
    {
        var result = await resultTask;
        var result1 = await func();
        action();
        return result.IsFailure ? result : result1;
    }

    public static async Task<TK> OnBoth<T, TK>(
        this Task<Result<T>> resultTask,
        Func<Result<T>, Task<TK>> func)
    {
        Result<T> data = await resultTask;
        return await func(data);
    }

    public static async Task<Result<T>> OnBoth<T>(
        this Task<Result<T>> resultTask,
        Action<Result> action)
    {
        Result<T> data = await resultTask;
        action(data);
        return data;
    }

    public static async Task<T> OnBoth<T>(
        this Task<T> resultTask,
        Action<T> action)
    {
        T data = await resultTask;
        action(data);
        return data;
    }

    /// <summary>
    /// A failed input short-circuits both branches, and the new failure is built from Error alone;
    /// the next overload also passes ErrorTitle.
    /// </summary>
    public static async Task<Result<TK>> Conditional<T, TK>(
        this Result<T> result,
        Func<T, bool> predicate,
        Func<T, Task<Result<TK>>> onSuccess,
        Func<T, Task<Result<TK>>> onFailure) =>
        result.IsFailure ? Result.Fail<TK>(result.Error) : predicate(result.Value) ? await onSuccess(result.Value) : await onFailure(result.Value);

    public static async Task<Result> Conditional<T>(
        this Result<T> result,
        Func<T, bool> predicate,
        Func<T, Task<Result>> onSuccess,
        Func<T, Task<Result>> onFailure) =>
        result.IsFailure
            ? Result.Fail(result.Error, result.ErrorTitle)
            : (predicate(result.Value) ? await onSuccess(result.Value) : await onFailure(result.Value));

    /// <summary>
    /// A false predicate returns success without calling func; otherwise func's failure replaces
    /// the result with its Error, and its success keeps the original value.
    /// </summary>
    public static async Task<Result<T>> Conditional<T>(
        this Result<T> result,
        Func<T, bool> predicate,
        Func<Task<Result>> func)
    {
        if (result.IsFailure)
			return Result.Fail<T>(result.Error);

		if (!predicate(result.Value))
			return Result.Ok(result.Value);

		var voidResult = await func();

		return voidResult.IsFailure ? Result.Fail<T>(voidResult.Error) : result;
    }

    /// <summary>
    /// Here onSuccess and onFailure name the predicate's true and false branches, not the outcome
    /// of a Result.
    /// </summary>
    public static async Task<T> Conditional<T>(
        this Task<T> taskResult,
        Func<T, bool> predicate,
        Func<T> onSuccess,
        Func<T> onFailure)
    {
        var result = await taskResult;
        return predicate(result) ? onSuccess() : onFailure();
    }

    public static async Task<T> Conditional<T>(
        this Task<T> taskResult,
        Func<T, bool> predicate,
        Action onSuccess,
        Action onFailure)
    {
        T result = await taskResult;
        if (predicate(result))
            onSuccess();
        else
            onFailure();
        return result;
    }

    public static async Task<TK> Conditional<T, TK>(
        this Task<T> taskResult,
        Func<T, bool> predicate,
        Func<Task<TK>> onSuccess,
        Func<Task<TK>> onFailure)
    {
        T result = await taskResult;
        return predicate(result) ? await onSuccess() : await onFailure();
    }

    public static async Task<TK> Conditional<T, TK>(
        this Task<T> taskResult,
        Func<T, bool> predicate,
        Func<T, Task<TK>> onSuccess,
        Func<T, Task<TK>> onFailure)
    {
        T result = await taskResult;
        return predicate(result) ? await onSuccess(result) : await onFailure(result);
    }

    /// <summary>
    /// A failed input keeps its Error; a value failing the predicate becomes errorMessage; e.g.
    /// Ensure(x =&gt; x &gt; 0, "must be positive") on Ok(0) returns a failure with that message.
    /// </summary>
    public static async Task<Result<T>> Ensure<T>(
        this Task<Result<T>> taskResult,
        Func<T, bool> predicate,
        string errorMessage)
    {
        var result = await taskResult;
        if (result.IsFailure) return Result.Fail<T>(result.Error);
        return !predicate(result.Value) ? Result.Fail<T>(errorMessage) : Result.Ok(result.Value);
    }

    /// <summary>
    /// func receives a completed success wrapping target, and target is disposed once func's task
    /// finishes or throws, so it must not be used after that.
    /// </summary>
    public static async Task<TK> UsingAsync<T, TK>(
        this T target,
        Func<Task<Result<T>>, Task<TK>> func)
        where T : IDisposable
    {
        using (target)
            return await func(target.ToTaskResult());
    }

    /// <summary>
    /// A failed result and any exception from the task or func both end in the same null return, so
    /// callers cannot tell them apart.
    /// </summary>
    public static async Task<Maybe<TK>> Try<T, TK>(
        this Task<Result<T>> taskResult,
        Func<T, Task<TK>> func) where TK : class
    {
        try
        {
            var result = await taskResult;
            if (result.IsFailure)
				return null;

			return await func(result.Value);
        }
        catch
        {
            return null;
        }
    }

    public static async Task<Maybe<TK>> Try<T, TK>(
        this Task<Result<T>> taskResult,
        Func<T, TK> func) where TK : class
    {
        try
        {
            var result = await taskResult;
            // A failed input gives default, and an exception gives null.
            return result.IsFailure ? default : func(result.Value);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// An upstream failure keeps Error and ErrorTitle, while a thrown exception becomes a failure
    /// holding only its message.
    /// </summary>
    public static async Task<Result> Try<T>(
        this Task<Result<T>> taskResult,
        Action<T> action)
    {
        try
        {
            var result = await taskResult;
            if (result.IsFailure)
				return Result.Fail(result.Error, result.ErrorTitle);

			action(result.Value);
            return Result.Ok();
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message);
        }
    }

    /// <summary>
    /// A success passes through untouched; a failure is replaced by whatever func returns,
    /// including a success.
    /// </summary>
    public static async Task<Result> OnFailure(
        this Task<Result> taskResult,
        Func<Task<Result>> func)
    {
        var result = await taskResult;
        if (result.IsSuccess)
			return result;

		return await func();
    }

    public static async Task<Result> OnFailure(
        this Task<Result> taskResult,
        Func<Result> func)
    {
        var result = await taskResult;
        return result.IsSuccess ? result : func();
    }

    public static async Task<Result> OnFailure(
        this Task<Result> taskResult,
        Action<Result> action)
    {
        var result = await taskResult;
        if (result.IsSuccess)
			return result;

		action(result);
        return result;
    }

    public static async Task<Result> OnFailure(
        this Task<Result> taskResult,
        Action action)
    {
        var result = await taskResult;
        if (result.IsSuccess)
			return result;

		action();
        return result;
    }

    /// <summary>
    /// Once data has failed, the result stays failed: if func succeeds, the original error is kept,
    /// and if func fails, its error replaces it.
    /// </summary>
    public static async Task<Result<T>> OnFailure<T>(
        this Task<Result<T>> taskResult,
        Func<Task<Result>> func)
    {
        var data = await taskResult;
        if (data.IsSuccess)
			return data;

		var result = await func();
        return result.IsSuccess ? Result.Fail<T>(data.Error) : Result.Fail<T>(result.Error);
    }

    public static async Task<Result<T>> OnFailure<T>(
        this Task<Result<T>> taskResult,
        Action action)
    {
        var result = await taskResult;
        if (result.IsFailure)
            action();

        return result;
    }

    public static async Task<Result<T>> OnFailure<T>(
        this Task<Result<T>> taskResult,
        Action<T> action)
    {
        var result = await taskResult;
        if (result.IsFailure)
            action(result.Value);

        return result;
    }
}
