using Configurator.Base.Functional;
using Configurator.Shared.Web;
using System;
using System.Threading.Tasks;
using System.Text.Json;

namespace Configurator.Base.Functional;

/// <summary>
/// Maybe&lt;T&gt; combinators. Wherever the result is empty they return null as the Maybe value,
/// and no delegate is called when the input is empty.
/// </summary>
public static class MaybeExtensions
{
    /// <summary>
    /// Converts a Maybe object to a Result object, providing an error message for failure case.
    /// </summary>
    /// <typeparam name="T">Type of the value held by the Maybe object.</typeparam>
    /// <param name="maybe">The Maybe object to convert to a Result object.</param>
    /// <param name="errorMessage">The error message to include in the Result object on failure.</param>
    /// <returns>Returns a new Result object.</returns>
    public static Result<T> ToResult<T>(this Maybe<T> maybe, string errorMessage) where T : class
    {
        if (maybe.HasNoValue)
        {
            return Result.Fail<T>(errorMessage);
        }

        return Result.Ok(maybe.Value);
    }

    /// <summary>
    /// Converts a Maybe object to a Result object, using a provided function to generate the error message for failure case.
    /// </summary>
    /// <typeparam name="T">Type of the value held by the Maybe object.</typeparam>
    /// <param name="maybe">The Maybe object to convert to a Result object.</param>
    /// <param name="getErrorMessageFunc">The function to get the error message for failure case.</param>
    /// <returns>Returns a new Result object.</returns>
    public static Result<T> ToResult<T>(this Maybe<T> maybe, Func<string> getErrorMessageFunc) where T : class
    {
        // The message factory runs only on the empty path, so a costly message is built only when
        // it is needed.
        if (maybe.HasNoValue)
        {
            return Result.Fail<T>(getErrorMessageFunc());
        }

        return Result.Ok(maybe.Value);
    }
    
    /// <summary>
    /// Unwraps the value from Maybe object or return a default value when the Maybe object is empty.
    /// </summary>
    /// <typeparam name="T">Type of the value held by the Maybe object.</typeparam>
    /// <param name="maybe">The Maybe object to unwrap.</param>
    /// <param name="defaultValue">The value to return when the Maybe object is empty. Default value is null.</param>
    /// <returns>Returns the Maybe object's value or the default value.</returns>
    public static T Unwrap<T>(this Maybe<T> maybe, T defaultValue = null) where T : class
    {
        // Identity selector. With no default given, an empty Maybe unwraps to null.
        return maybe.Unwrap(x => x, defaultValue);
    }
    
    /// <summary>
    /// Unwraps the value from Maybe object or return a default value when the Maybe object is empty using provided selector function.
    /// </summary>
    /// <typeparam name="T">Type of the value held by the Maybe object.</typeparam>
    /// <typeparam name="K">The return type of the selector function and the default value.</typeparam>
    /// <param name="maybe">The Maybe object to unwrap.</param>
    /// <param name="selector">The function to use for selecting the value from the Maybe object.</param>
    /// <param name="defaultValue">The value to return when the Maybe object is empty. Default value is null.</param>
    /// <returns>Returns the selector function result or the default value.</returns>
    public static K Unwrap<T, K>(this Maybe<T> maybe, Func<T, K> selector, K defaultValue = default) where T : class
    {
        // The selector runs only when a value is present, and its result is returned even if it is
        // null. For a value-type K with no default given, an empty Maybe yields default(K), e.g. 0
        // for int.
        if (maybe.HasValue)
        {
            return selector(maybe.Value);
        }

        return defaultValue;
    }

    /// <summary>
    /// Applies a predicate to the Maybe object and returns the Maybe object if the predicate returns true, otherwise it returns null.
    /// </summary>
    /// <typeparam name="T">Type of the value held by the Maybe object.</typeparam>
    /// <param name="maybe">The Maybe object to apply the predicate to.</param>
    /// <param name="predicate">The predicate function to apply to the Maybe object.</param>
    /// <returns>Returns the original Maybe object if the predicate is satisfied; otherwise, it returns an empty Maybe object.</returns>
    public static Maybe<T> Where<T>(this Maybe<T> maybe, Func<T, bool> predicate) where T : class
    {
        if (maybe.HasNoValue)
        {
            return null;
        }

        // The predicate is never called on an empty Maybe. A value that passes returns the same
        // Maybe instance, not a new one.
        return predicate(maybe.Value) ? maybe : null;
    }

    /// <summary>
    /// Applies a selector function to the Maybe object and returns a new Maybe object holding the result.
    /// </summary>
    /// <typeparam name="T">Type of the value held by the original Maybe object.</typeparam>
    /// <typeparam name="K">Type of the value held by the new Maybe object to be returned.</typeparam>
    /// <param name="maybe">The Maybe object to apply the selector function to.</param>
    /// <param name="selector">The selector function to apply to the Maybe object.</param>
    /// <returns>Returns a new Maybe object holding the result of the selector function or an empty Maybe object if the original Maybe object is empty.</returns>
    public static Maybe<K> Select<T, K>(this Maybe<T> maybe, Func<T, K> selector)
        where T : class
        where K : class
    {
        if (maybe.HasNoValue)
        {
            return null;
        }

        // The plain K result reaches the Maybe<K> return type through an implicit conversion.
        return selector(maybe.Value);
    }
    
    /// <summary>
    /// Applies a selector function of type that returns a Maybe object to the Maybe object and returns a new Maybe object holding the result.
    /// </summary>
    /// <typeparam name="T">Type of the value held by the original Maybe object.</typeparam>
    /// <typeparam name="K">Type of the value held by the new Maybe object to be returned.</typeparam>
    /// <param name="maybe">The Maybe object to apply the selector function to.</param>
    /// <param name="selector">The selector function to apply to the Maybe object.</param>
    /// <returns>Returns a new Maybe object holding the result of the selector function or an empty Maybe object if the original Maybe object is empty.</returns>
    public static Maybe<K> Select<T, K>(this Maybe<T> maybe, Func<T, Maybe<K>> selector) 
        where T : class
        where K : class
    {
        if (maybe.HasNoValue)
        {
            return null;
        }

        // The selector's own Maybe is returned as it is, so the result is never a nested Maybe.
        return selector(maybe.Value);
    }

    /// <summary>
    /// Executes an action based on the value present in the Maybe object.
    /// </summary>
    /// <typeparam name="T">Type of the value held by the Maybe object.</typeparam>
    /// <param name="maybe">The Maybe object to apply the action to.</param>
    /// <param name="action">The action to perform on the Maybe object's value.</param>
    public static void Execute<T>(this Maybe<T> maybe, Action<T> action) 
        where T : class
    {
        if (maybe.HasNoValue)
        {
            return;
        }
        
        // When the Maybe is empty the action is skipped and nothing tells the caller.
        action(maybe.Value);
    }

    /// <summary>
    /// Executes a function to create a new Maybe object when the operation is successful and returns an empty Maybe object when it fails.
    /// </summary>
    /// <typeparam name="T">Type of the value held by the Result objct.</typeparam>
    /// <typeparam name="K">Type of the value held by new Maybe object.</typeparam>
    /// <param name="result">The Result object to determine if the function is successful or not.</param>
    /// <param name="func">The function to be executed when the Result object represents a successful operation.</param>
    /// <returns>Returns a new Maybe object with the value returned by the function if the Result object represents a successful operation, otherwise an empty Maybe object.</returns>
    public static Maybe<K> OnSuccess<T, K>(this Result<T> result, Func<T, Maybe<K>> func)
        where K : class
    {
        // A failed Result and a func that returns nothing both give an empty Maybe, so the
        // Result's error text is not carried over.
        return result.IsFailure ? null : func(result.Value);
    }
}
