/*
 * Provides OnSuccess combinators that run the next step only after a successful Result and
 * otherwise forward the failure, so success paths can be chained with await. The overloads cover
 * synchronous and task-wrapped sources, with and without values, and callbacks that return a plain
 * Result, a Result<T> or nothing. Some overloads carry ErrorTitle into the forwarded failure and
 * others keep only Error.
 */
using Configurator.Shared.Web;

namespace Configurator.Base.Functional;

public static class TaskResultsExtensions
{
    public static async Task<Result> OnSuccess(
        this Task<Result> taskResult,
        Func<Task<Result>> func)
    {
        var result = await taskResult;
        if (result.IsFailure)
			return result;

		return await func();
    }

    /// <summary>
    /// action is awaited only on success, and the original result is returned unchanged; if
    /// action's task throws, the exception propagates.
    /// </summary>
    public static async Task<Result<T>> OnSuccess<T>(
        this Result<T> result,
        Func<T, Task> action)
    {
        if (result.IsSuccess)
            await action(result.Value);
            
        return result;
    }

    public static async Task<Result<TK>> OnSuccess<T, TK>(
        this Task<Result<T>> taskResult,
        Func<T, Task<Result<TK>>> func)
    {
        var result = await taskResult;
        // Re-typed to Result<TK> keeping both Error and ErrorTitle; the next overload keeps only
        // Error.
        if (result.IsFailure) 
			return Result.Fail<TK>(result.Error, result.ErrorTitle);

		return await func(result.Value);
    }

    public static async Task<Result<TK>> OnSuccess<T, TK>(
        this Task<Result<T>> taskResult,
        Func<T, Result<TK>> func)
    {
        var result = await taskResult;
        return result.IsFailure ? Result.Fail<TK>(result.Error) : func(result.Value);
    }

    public static async Task<Result<T>> OnSuccess<T>(
        this Task<Result> taskResult,
        Func<Task<Result<T>>> func)
    {
        var result = await taskResult;
        if (result.IsFailure)
			return Result.Fail<T>(result.Error);

		return await func();
    }

    public static async Task<Result> OnSuccess<T>(
        this Result<T> result,
        Func<T, Task<Result>> func) =>
        result.IsFailure ? Result.Fail<T>(result.Error) : await func(result.Value);

    /// <summary>
    /// action runs only when both taskResult and func succeed, and func's result is returned; the
    /// first failure found is rebuilt with its Error and ErrorTitle.
    /// </summary>
    public static async Task<Result> OnSuccess(
        this Task<Result> taskResult,
        Func<Task<Result>> func,
        Action action)
    {
        var result = await taskResult;
        if (result.IsFailure)
			return Result.Fail(result.Error, result.ErrorTitle);

		var result1 = await func();
        
        if (result1.IsFailure)
			return Result.Fail(result1.Error, result1.ErrorTitle);

		action();
        return result1;
    }

    public static async Task<Result> OnSuccess(
        this Task<Result> taskResult,
        Action action)
    {
        Result data = await taskResult;
        // Awaits the task, then hands the plain result to the synchronous
        // ResultExtensions.OnSuccess.
        return ResultExtensions.OnSuccess(data, action);
    }

    public static async Task<Result<T>> OnSuccess<T>(
        this Task<Result<T>> taskResult,
        Action<T> action)
    {
        Result<T> data = await taskResult;
        if (data.IsSuccess)
            action(data.Value);

        return data;
    }

    public static async Task<Result> OnSuccess<T>(
        this Task<Result<T>> taskResult,
        Func<T, Task<Result>> func)
    {
        Result<T> data = await taskResult;
        // A failure is returned as is, and func is not called.
        return data.IsSuccess ? await func(data.Value) : data;
    }

    public static async Task<Result<TK>> OnSuccess<T, TK>(
        this Result<T> result,
        Func<T, Task<Result<TK>>> func) =>
        result.IsFailure ? Result.Fail<TK>(result.Error, result.ErrorTitle) : await func(result.Value);

    /// <summary>
    /// On failure, func is never invoked; the error and title are copied into a Result&lt;T&gt;.
    /// </summary>
    public static async Task<Result<T>> OnSuccess<T>(
        this Result result,
        Func<Task<Result<T>>> func) =>
        result.IsFailure
            ? await Task.FromResult<Result<T>>(Result.Fail<T>(result.Error, result.ErrorTitle))
            : await func();

    public static async Task<Result> OnSuccess(
        this Result result,
        Func<Task<Result>> func) =>
        result.IsFailure
            ? await Task.FromResult<Result>(Result.Fail(result.Error, result.ErrorTitle))
            : await func();
}
