using Configurator.Shared.Web;
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace Configurator.Base.Functional;

/// <summary>
/// Async forms of the Maybe and Result bridges. Exceptions from the awaited tasks propagate
/// unchanged.
/// </summary>
public static class TaskMaybeExtensions
{
    /// <summary>
    /// Asynchronously converts a Maybe object within a Task to a Result object, providing an error message for failure case.
    /// </summary>
    /// <typeparam name="T">Type of the value held by the Maybe object.</typeparam>
    /// <param name="maybeTask">The Task containing a Maybe object to convert to a Result object.</param>
    /// <param name="errorMessage">The error message to include in the Result object on failure.</param>
    /// <returns>Returns a Task containing a new Result object.</returns>
    public static async Task<Result<T>> ToResult<T>(this Task<Maybe<T>> maybeTask, string errorMessage) where T : class
    {
        // The awaited Maybe is checked the same way as in the synchronous ToResult.
        var maybe = await maybeTask;
        if (maybe.HasNoValue)
        {
            return Result.Fail<T>(errorMessage);
        }

        return Result.Ok(maybe.Value);
    }

    public static async Task<Maybe<T>> OnSuccess<T>(
        this Task<Result> taskResult, 
        Func<Task<Maybe<T>>> func) where T : class
    {
        var result = await taskResult;
        
        // func is started only after the Result succeeds. On failure the error is dropped and null
        // comes back as the empty Maybe.
        return  result.IsFailure 
            ? await Task.FromResult<Maybe<T>>(null) 
            : await func();
    }
    
    public static async Task<Maybe<K>> OnSuccess<T, K>(this Result<T> result, Func<T, Task<Maybe<K>>> func) 
        where K : class
    {
        // The failed Result's error is not carried into the empty Maybe.
        return result.IsFailure 
            ? await Task.FromResult<Maybe<K>>(null) 
            : await func(result.Value);
    }

    public static async Task<Maybe<K>> OnSuccess<T, K>(
        this Task<Result<T>> taskResult, 
        Func<T, Maybe<K>> action)
        where T : class
        where K : class
    {
        var result = await taskResult;
        // The synchronous action runs after the awaited task completes, and only on success.
        return result.IsSuccess 
            ? action(result.Value) 
            : null;
    }

}
