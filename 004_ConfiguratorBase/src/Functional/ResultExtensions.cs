using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Shared.Web;

namespace Configurator.Base.Functional;

/// <summary>
/// Railway-style chaining over Result and Result&lt;T&gt;. A failed input skips the delegates and
/// passes its error on. Some overloads copy only Error and others copy Error plus ErrorTitle, so
/// check which one a chain uses if the title matters.
/// </summary>
public static class ResultExtensions
{
    /// <summary>
    /// Converts a Value to a success Result with that value.
    /// </summary>
    /// <typeparam name="T">The type of the value being operated on.</typeparam>
    /// <param name="value">Value where we want return after execution.</param>
    /// <returns>Returns a new Result with a value upon successful execution.</returns>
    public static Result<T> ToResult<T>(this T value)
    {
        // Always produces a success, even when value is null.
        return Result.Ok(value);
    }

    /// <summary>
    /// Performs func operation on a Result object, returns a new Result with modified value upon successful execution.
    /// </summary>
    /// <typeparam name="T">The type of the value being operated on.</typeparam>
    /// <typeparam name="TK">The type of the value that func operation will return.</typeparam>
    /// <param name="result">The result object that will be operated on with func.</param>
    /// <param name="func">The Func operation that will be operated on a Result object.</param>
    /// <returns>Returns a new Result with a modified value upon successful execution.</returns>
    public static Result<TK> OnSuccess<T, TK>(this Result<T> result, Func<T, TK> func)
    {
        // Only the error text is carried into the new failure; the error title is not passed on.
        // An exception thrown by func propagates; use Try to turn it into a failure.
        return result.IsFailure
            ? Result.Fail<TK>(result.Error)
            : Result.Ok<TK>(func(result.Value));
    }

    /// <summary>
    /// Executes a function when the Result is successful and modifies the Result into one that has had its value modified.
    /// </summary>
    /// <typeparam name="T">The type of the value being operated on.</typeparam>
    /// <param name="result">Result object to be evaluated for a success state.</param>
    /// <param name="func">Function to be executed when the result object state is a success. Function makes no use of resulting object.</param>
    /// <returns>Returns a modified Result object or leaves it unmodified.</returns>
    public static Result<T> OnSuccess<T>(this Result result, Func<T> func)
    {
        // The failure keeps the error text only; the error title is not passed on.
        return !result.IsFailure
            ? Result.Ok<T>(func())
            : Result.Fail<T>(result.Error);
    }
    
    /// <summary>
    /// OnSuccess method for Result obejcts, executes a function that produces a new Maybe for successful Result objects.
    /// </summary>
    /// <typeparam name="T">The type of the value held by Result object and returned Maybe object.</typeparam>
    /// <param name="result">Result object that's to the method for successful operation.</param>
    /// <param name="func">Function to be performed on successful Result objects.</param>
    /// <returns>Returns Maybe object if the current Result object object is successful, otherwise returns an empty Maybe object.</returns>
    public static Maybe<T> OnSuccess<T>(this Result result, Func<Maybe<T>> func) where T : class
    {
        // The failure's error is dropped and an empty Maybe (null) comes back instead.
        return !result.IsFailure ? func() : null;
    }

    /// <summary>
    /// OnSuccess method for Result objects, executes a function that produces a new Result for successful Result objects.
    /// </summary>
    /// <typeparam name="T">The type of the value that's held by the given Result obejcts.</typeparam>
    /// <typeparam name="TK">The type of the value held by returned Result object.</typeparam>
    /// <param name="result">Result object that's to the method for successful operation.</param>
    /// <param name="func">Function to be performed on successful Result objects.</param>
    /// <returns>Returns Result object if the current Result object object is successful, otherwise returns an empty Result object.</returns>
    public static Result<TK> OnSuccess<T, TK>(this Result<T> result, Func<T, Result<TK>> func) =>
        !result.IsFailure
            ? func(result.Value)
            : Result.Fail<TK>(result.Error);

    /// <summary>
    /// OnSuccess method for Result objects, executes a function that produces a new Result for successful Result objects.
    /// </summary>
    /// <typeparam name="T">The type of the value that's held by the given Result obejcts.</typeparam>
    /// <param name="result">Result object that's to the method for successful operation.</param>
    /// <param name="func">Function to be performed on successful Result objects.</param>
    /// <returns>Returns Result object if the current Result object object is successful, otherwise returns an empty Result object.</returns>
    public static Result<T> OnSuccess<T>(this Result result, Func<Result<T>> func) =>
        !result.IsFailure 
            ? func() 
            : Result.Fail<T>(result.Error, result.ErrorTitle);

    /// <summary>
    /// OnSuccess method for Result objects, executes a function that produces a new Result for successful Result objects.
    /// </summary>
    /// <typeparam name="T">The type of the input value that's held by the given Result obejcts.</typeparam>
    /// <typeparam name="TK">The type of the value held by returned Result object.</typeparam>
    /// <param name="result">Result object that's to the method for successful operation.</param>
    /// <param name="func">Function to be performed on successful Result objects.</param>
    /// <returns>Returns Result object if the current Result object object is successful, otherwise returns an empty Result object.</returns>
    public static Result<TK> OnSuccess<T, TK>(this Result<T> result, Func<Result<TK>> func) =>
        !result.IsFailure
            ? func()
            : Result.Fail<TK>(result.Error, result.ErrorTitle);

    /// <summary>
    /// OnSuccess method for Result objects, executes a function that produces a new Result for successful Result objects.
    /// </summary>
    /// <typeparam name="T">The type of the input value that's held by the given Result obejcts.</typeparam>
    /// <param name="result">Result object that's to the method for successful operation.</param>
    /// <param name="func">Function to be performed on successful Result objects.</param>
    /// <returns>Returns Result object if the current Result object object is successful, otherwise returns an empty Result object.</returns>
    public static Result OnSuccess<T>(this Result<T> result, Func<T, Result> func) =>
        !result.IsFailure
            ? func(result.Value)
            : Result.Fail(result.Error, result.ErrorTitle);

    /// <summary>
    /// OnSuccess method for Result objects, executes a function that produces a new Result for successful Result objects.
    /// </summary>
    /// <param name="result">Result object that's to the method for successful operation.</param>
    /// <param name="func">Function to be performed on successful Result objects.</param>
    /// <returns>Returns Result object if the current Result object object is successful, otherwise returns an empty Result object.</returns>
    public static Result OnSuccess(this Result result, Func<Result> func) =>
        !result.IsFailure
            ? func()
            : result;

    /// <summary>
    /// Extends Result type, executes an action that takes a value of type T on a successful Result object.
    /// </summary>
    /// <typeparam name="T">The type of the value that's held by the given Result obejcts.</typeparam>
    /// <param name="result">Result object that's to the method for successful operation.</param>
    /// <param name="action">Action to be performed on successful Result objects.</param>
    /// <returns>Returns Result object in both successful and failed cases.</returns>
    public static Result<T> OnSuccess<T>(this Result<T> result, Action<T> action)
    {
        // The action is for side effects only, and the same Result instance is returned on both
        // paths.
        if (result.IsSuccess)
            action(result.Value);

        return result;
    }

    /// <summary>
    /// Extends Result type, executes an action on a successful Result object.
    /// </summary>
    /// <param name="result">Result object that's to the method for successful operation.</param>
    /// <param name="action">Action to be performed on successful Result objects.</param>
    /// <returns>Returns Result object in both successful and failed cases.</returns>
    public static Result OnSuccess(this Result result, Action action)
    {
        if (result.IsSuccess)
            action();

        return result;
    }

    /// <summary>
    /// Extends Result type, executes an action on a failed Result object.
    /// </summary>
    /// <typeparam name="T">The type of the value that's held by the given Result obejcts.</typeparam>
    /// <param name="result">Result object that's to the method for failure operation.</param>
    /// <param name="func">Func to be performed on failed Result objects.</param>
    /// <returns>Returns Result object in both successful and failed cases.</returns>
    public static Result<T> OnFailure<T>(this Result<T> result, Func<Result<T>> func)
    {
        // On failure the original error is discarded and replaced entirely by func's Result. A
        // success is passed through unchanged.
        if (!result.IsSuccess)
            return func();

        return result;
    }

    /// <summary>
    /// Extends Result type, executes an Func on a failed Result object.
    /// </summary>
    /// <typeparam name="T">The type of the value that's held by the given Result obejcts.</typeparam>
    /// <param name="result">Result object that's to the method for failure operation.</param>
    /// <param name="func">Function to be performed on failed Result objects.</param>
    /// <returns>Returns failure delegate return type upon failure, otherwise returns value held by Result object.</returns>
    public static T OnFailure<T>(this Result<T> result, Func<T> func)
    {
        // Unwraps to a plain T: func supplies the fallback value on failure, and result.Value is
        // read only on success.
        return !result.IsSuccess ? func() : result.Value;
    }

    /// <summary>
    /// Extends Result type, executes an action on a failed Result object.
    /// </summary>
    /// <typeparam name="T">The type of the value that's held by the given Result obejcts.</typeparam>
    /// <param name="result">Result object that's to the method for failure operation.</param>
    /// <param name="action">Action to be performed on failed Result objects.</param>
    /// <returns>Returns Result object in both successful and failed cases.</returns>
    public static Result<T> OnFailure<T>(this Result<T> result, Action action)
    {
        // A success returns before the action runs, so the action sees only failures and cannot
        // change the result.
        if (result.IsSuccess) return result;
        
        action();
        return result;
    }

    /// <summary>
    /// Extends Result type, creates a failed Result object when the predicate is not satisfied.
    /// </summary>
    /// <typeparam name="T">The type of the value that's held by the given Result obejcts.</typeparam>
    /// <param name="result">Result object that's to the method for failure operation.</param>
    /// <param name="predicate">Predicate </param>
    /// <param name="errorMessage">Functions to return when a predicate returns false message to return when a predicate returns false.</param>
    /// <returns>Returns Failed result for if the method predicate false, returns the original result if it's in failed state.</returns>
    public static Result<T> Ensure<T>(this Result<T> result, Func<T, bool> predicate, string errorMessage)
    {
        // An earlier failure is copied with its error text only, without the title. The predicate
        // is not evaluated then.
        if (result.IsFailure)
            return Result.Fail<T>(result.Error);

        // A passing predicate wraps the same value in a new success rather than returning the
        // input instance.
        return predicate(result.Value)
            ? Result.Ok(result.Value)
            : Result.Fail<T>(errorMessage);
    }

    /// <summary>
    /// Extends Result type, creates a failed Result object when the predicate is not satisfied, she performs action on a Result object.
    /// </summary>
    /// <typeparam name="T">The type of the value that's held by the given Result obejcts.</typeparam>
    /// <param name="result">Result object that's to the method for failure operation.</param>
    /// <param name="predicate">Function </param>
    /// <param name="errorMessage">Functions to return when a predicate returns false</param>
    /// <param name="errorAction">Function to be performed when a predicate returns false</param>
    /// <returns>Returns Failed result for if the method predicate false, returns the original result if it's in failed state.</returns>
    public static Result<T> Ensure<T>(this Result<T> result, Func<T, bool> predicate, string errorMessage, Action errorAction)
    {
        // The error action does not run when the input is already failed; it runs only when the
        // predicate rejects the value.
        if (result.IsFailure)
            return Result.Fail<T>(result.Error);

        if (predicate(result.Value))
            return Result.Ok(result.Value);
        
        // The error action runs before the failure is built. If it throws, no failed Result is
        // returned.
        errorAction();
        return Result.Fail<T>(errorMessage);
    }

    /// <summary>
    /// Extends Result type, creates a failed Result object when the predicate is not satisfied.
    /// </summary>
    /// <param name="result">Result object that's to the method for failure operation.</param>
    /// <param name="predicate">Function returning boolean.</param>
    /// <param name="errorMessage">Message to return when predicate is false.</param>
    /// <returns>Returns Failed result for if the method predicate false, returns the original result if it's in failed state.</returns>
    public static Result Ensure(this Result result, Func<bool> predicate, string errorMessage)
    {
        // On a prior failure both the error and the title are copied.
        if (result.IsFailure)
            return Result.Fail(result.Error, result.ErrorTitle);

        // A new failure keeps the incoming ErrorTitle but takes errorMessage as its text. A
        // success returns a fresh Result.Ok(), not the input instance.
        return predicate()
            ? Result.Ok()
            : Result.Fail(errorMessage, result.ErrorTitle);
    }

    /// <summary>
    /// Performs an action on a Result object when it is successful and the predicate satisfies, the action used has no return value.
    /// </summary>
    /// <typeparam name="T">Type of the value contained within the Result object.</typeparam>
    /// <param name="result">The Result object to be checked.</param>
    /// <param name="predicate">The predicate to be checked on the value within the Result object.</param>
    /// <param name="onSuccess">The action to be performed on successful Result object.</param>
    /// <returns>The original Result object unaltered.</returns>
    public static Result<T> Conditional<T>(this Result<T> result, Func<T, bool> predicate, Action<T> onSuccess)
    {
        // A prior failure is rebuilt with both error and title. On success the original instance
        // is returned whether or not onSuccess ran.
        if (result.IsFailure)
            return Result.Fail<T>(result.Error, result.ErrorTitle);

        if(predicate(result.Value))
            onSuccess(result.Value);
        
        return result;
    }

    /// <summary>
    /// Performs an action on a Result object when it is successful and the predicate satisfies, the action used has no return value.
    /// </summary>
    /// <typeparam name="T">Type of the value contained within the Result object.</typeparam>
    /// <param name="result">The Result object to be checked.</param>
    /// <param name="predicate">The predicate to be checked on the value within the Result object.</param>
    /// <param name="onSuccess">The Action to be performed on successful Result object.</param>
    /// <param name="onFailure">The Action to be performed on unsuccessful Result object.</param>
    /// <returns>The original Result object unaltered.</returns>
    public static Result<T> Conditional<T>(this Result<T> result, Func<T, bool> predicate, Action<T> onSuccess, Action<T> onFailure)
    {
        // Here onSuccess and onFailure refer to the predicate's outcome, not to the Result state.
        // A failed Result skips both and keeps only the error text.
        if (result.IsFailure)
            return Result.Fail<T>(result.Error);

        if (predicate(result.Value))
            onSuccess(result.Value);
        else
            onFailure(result.Value);

        return result;
    }

    /// <summary>
    /// Performs an action on a Result object when it is successful and the predicate satisfies, the action used returns a Result type object.
    /// </summary>
    /// <typeparam name="T">Type of the value contained within the Result object.</typeparam>
    /// <param name="result">The Result object to be checked.</param>
    /// <param name="predicate">The predicate to be checked on the value within the Result object.</param>
    /// <param name="onSuccess">The action to be performed on successful Result object.</param>
    /// <returns>If it's unsuccessful returns an original Result in failed state, returns a new Result object returned by the function operation.</returns>
    public static Result<T> Conditional<T>(this Result<T> result, Func<T, bool> predicate,
        Func<T, Result<T>> onSuccess)
    {
        if (result.IsFailure)
            return Result.Fail<T>(result.Error);

        // When the predicate is false, the original Result instance is returned unchanged.
        return predicate(result.Value)
            ? onSuccess(result.Value)
            : result;
    }

    /// <summary>
    /// Performs an action on a Result object when it is successful and the predicate satisfies, the action used returns a Result type object.
    /// </summary>
    /// <typeparam name="T">Type of the value contained within the Result object.</typeparam>
    /// <param name="result">The Result object to be checked.</param>
    /// <param name="predicate">The predicate to be checked on the value within the Result object.</param>
    /// <param name="onSuccess">The Function to be performed on successful Result object.</param>
    /// <param name="onFailure">The Function to be performed on unsuccessful Result object.</param>
    /// <returns>If it's unsuccessful returns an original Result in failed state, returns a new Result object returned by the function operation.</returns>
    public static Result<T> Conditional<T>(this Result<T> result, Func<T, bool> predicate,
        Func<T, Result<T>> onSuccess, Func<T, Result<T>> onFailure)
    {
        if (result.IsFailure)
            return Result.Fail<T>(result.Error);

        // Both branches receive the value, and their Result replaces the input whichever branch
        // runs.
        return predicate(result.Value)
            ? onSuccess(result.Value)
            : onFailure(result.Value);
    }

    /// <summary>
    /// Performs an action on a Result object when it is successful and the predicate satisfies, the action used returns a Result type object.
    /// </summary>
    /// <typeparam name="T">Type of the value contained within the Result object.</typeparam>
    /// <typeparam name="TK">The type of the value that the function execution will return.</typeparam>
    /// <param name="result">The Result object to be checked.</param>
    /// <param name="predicate">The predicate to be checked on the value within the Result object.</param>
    /// <param name="onSuccess">The Function to be performed on successful Result object.</param>
    /// <param name="onFailure">The Function to be performed on unsuccessful Result object.</param>
    /// <returns>If it's unsuccessful returns an original Result in failed state, returns a new Result object returned by the function operation.</returns>
    public static Result<TK> Conditional<T, TK>(this Result<T> result, Func<T, bool> predicate, Func<T, Result<TK>> onSuccess, Func<T, Result<TK>> onFailure)
    {
        if (result.IsFailure)
            return Result.Fail<TK>(result.Error);

        // The branch functions may change the value type from T to TK. A prior failure keeps only
        // its error text.
        return predicate(result.Value)
            ? onSuccess(result.Value)
            : onFailure(result.Value);
    }

    /// <summary>
    /// Performs a function on a successful Result object depending on the predicate, the functions used take no input and return a Result type object.
    /// </summary>
    /// <typeparam name="T">Type of the value contained within the Result object.</typeparam>
    /// <typeparam name="TK">The type of the value that the function execution will return.</typeparam>
    /// <param name="result">The Result object to be checked.</param>
    /// <param name="predicate">The predicate to be checked on the value within the Result object.</param>
    /// <param name="onSuccess">The Function to be performed when the predicate is satisfied.</param>
    /// <param name="onFailure">The Function to be performed when the predicate is not satisfied.</param>
    /// <returns>If it's unsuccessful returns a failed Result, otherwise the Result object returned by the invoked function.</returns>
    public static Result<TK> Conditional<T, TK>(this Result<T> result, Func<T, bool> predicate, Func<Result<TK>> onSuccess, Func<Result<TK>> onFailure)
    {
        if (result.IsFailure)
            return Result.Fail<TK>(result.Error);

        // The predicate still sees the value, but neither branch receives it.
        return predicate(result.Value)
            ? onSuccess()
            : onFailure();
    }

    /// <summary>
    /// Performs an action on a Result object when it is successful, valid predicate includes closure predicates so it does not require a variable.
    /// </summary>
    /// <typeparam name="T">Type of the value contained within the Result object.</typeparam>
    /// <param name="result">The Result object to be checked.</param>
    /// <param name="predicate">The Func to be checked.</param>
    /// <param name="onSuccess">The function to be performed on successful Result object.</param>
    /// <returns>If it's unsuccessful returns an original Result in failed state, returns a new Result object returned by the function operation.</returns>
    public static Result<T> Conditional<T>(this Result<T> result, Func<bool> predicate,
        Func<T, Result<T>> onSuccess)
    {
        if (result.IsFailure)
            return Result.Fail<T>(result.Error);

        // The predicate takes no argument, so it can test outside state. It runs only after the
        // success check.
        return predicate()
            ? onSuccess(result.Value)
            : result;
    }
    
    /// <summary>
    /// Performs an action on a Result object when it is successful and the predicate satisfies, the action used returns a type.
    /// </summary>
    /// <typeparam name="T">Type of the value contained within the Result object.</typeparam>
    /// <param name="result">The Result object to be checked.</param>
    /// <param name="predicate">The Func to be checked.</param>
    /// <param name="onSuccess">The function to be performed on successful Result object.</param>
    /// <param name="onFailure">The function to be performed on unsuccessful Result object.</param>
    /// <returns>The return value of the invoked function.</returns>
    public static T Conditional<T>(this Result result, Func<Result, bool> predicate,
        Func<Result, T> onSuccess, Func<Result, T> onFailure)
    {
        // There is no failure short-circuit here: the predicate receives the Result itself, failed
        // or not, and alone decides which branch runs.
        return !predicate(result)
            ? onFailure(result)
            : onSuccess(result);
    }

    /// <summary>
    /// Performs an action on a Result object when it is successful and the predicate satisfies, the action used returns a type.
    /// </summary>
    /// <typeparam name="T">Type of the value contained within the Result object.</typeparam>
    /// <typeparam name="TK">The type of data that needs to be returned.</typeparam>
    /// <param name="result">The Result object to be checked.</param>
    /// <param name="predicate">The Func to be checked.</param>
    /// <param name="onSuccess">The function to be performed on successful Result object.</param>
    /// <param name="onFailure">The function to be performed on unsuccessful Result object.</param>
    /// <returns>The return value of the invoked function.</returns>
    public static TK Conditional<T, TK>(this Result<T> result, Func<Result<T>, bool> predicate,
        Func<Result<T>, TK> onSuccess, Func<Result<T>, TK> onFailure)
    {
        // The same applies here: failed Results reach the predicate and either branch, which must
        // check IsFailure themselves if it matters.
        return !predicate(result)
            ? onFailure(result)
            : onSuccess(result);
    }
    
    /// <summary>
    /// Performs an Action on a Result object when it is both successful or unsuccessful.
    /// </summary>
    /// <typeparam name="T">Type of a value contained within the Result object.</typeparam>
    /// <param name="result">The Result object on which the operation is performed.</param>
    /// <param name="action">Action to be performed on both successful and unsuccessful Result objects.</param>
    /// <returns>The passed Result object.</returns>
    public static Result<T> OnBoth<T>(this Result<T> result, Action<T> action)
    {
        action(result.Value);
        return result;
    }

    /// <summary>
    /// Performs an Action on a Result object when it is either successful or unsuccessful.
    /// </summary>
    /// <typeparam name="T">Type of a value contained within the Result object.</typeparam>
    /// <param name="result">The Result object on which the operation is performed.</param>
    /// <param name="action">Action to be performed on both successful and unsuccessful Result objects.</param>
    /// <returns>The original Result object.</returns>
    public static Result<T> OnBoth<T>(this Result<T> result, Action action)
    {
        // Runs on both paths and returns the input unchanged.
        action();
        return result;
    }

    /// <summary>
    /// Performs a function on a Result object when it is either successful or unsuccessful.
    /// </summary>
    /// <typeparam name="T">Type of a value contained within the Result object.</typeparam>
    /// <param name="result">The Result object on which the operation is performed.</param>
    /// <param name="func">Function to be performed on both successful and unsuccessful Result objects.</param>
    /// <returns>A generic data type T.</returns>
    public static T OnBoth<T>(this Result result, Func<Result, T> func)
    {
        // Neither overload short-circuits: func receives the Result in any state and its return
        // value replaces the chain.
        return func(result);
    }

    /// <summary>
    /// Performs a function on a Result object when it is either successful or unsuccessful.
    /// </summary>
    /// <typeparam name="T">Type of a value contained within the Result object.</typeparam>
    /// <typeparam name="TK">The type of the value contained within the function return Result object.</typeparam>
    /// <param name="result">The Result object on which the operation is performed.</param>
    /// <param name="func">Function to be performed on both successful and unsuccessful Result objects.</param>
    /// <returns>A generic data type T.</returns>
    public static TK OnBoth<T, TK>(this Result<T> result, Func<Result<T>, TK> func)
    {
        return func(result);
    }

    /// <summary>
    /// Iteratively performs an operation on each object of an IEnumerable within a Result object.
    /// </summary>
    /// <typeparam name="T">Type of the value within.</typeparam>
    /// <param name="result">Result object to be modified.</param>
    /// <param name="func">Function to perform on each object within the IEnumerable.</param>
    /// <param name="errorSeparator">Error separator for a combined error message.</param>
    /// <returns>A new Result object combined of all results into one Result object.</returns>
    public static Result Combine<T>(this Result<IEnumerable<T>> result, Func<T, Result> func, string errorSeparator)
    {
        // ToArray runs func on every item before combining, so processing does not stop at the
        // first failed item. Result.Combine then merges the results using errorSeparator.
        return result.IsFailure
            ? Result.Fail(result.Error, result.ErrorTitle)
            : Result.Combine(errorSeparator, result.Value.Select(func).ToArray());
    }

    /// <summary>
    /// This is a Using method for Result objects, performs an action on a target, releasing its resources when it's out of scope.
    /// </summary>
    /// <typeparam name="T">The type of the object within the Result object</typeparam>
    /// <param name="target">The target on which an action is performed</param>
    /// <param name="func">The function to perform on the target</param>
    /// <returns>The Result returned by the function.</returns>
    public static Result Using<T>(this T target, Func<Result<T>, Result> func) where T : IDisposable
    {
        // target is disposed when func returns or throws. The returned Result must not rely on
        // target still being usable.
        using (target)
        {
            // func receives target already wrapped as a success Result.
            return func(target.ToResult());
        }
    }

    /// <summary>
    /// This is a Using method for Result objects, performs an action on a target, releasing its resources when it's out of scope.
    /// </summary>
    /// <typeparam name="T">The type of the object within the Result object</typeparam>
    /// <typeparam name="TK">The type of the Result object the method will return</typeparam>
    /// <param name="target">The target on which an action is performed</param>
    /// <param name="func">The function to perform on the target</param>
    /// <returns>The Result returned by the function.</returns>
    public static Result<TK> Using<T, TK>(this T target, Func<Result<T>, Result<TK>> func) where T : IDisposable
    {
        using (target)
        {
            return func(target.ToResult());
        }
    }
    
    /// <summary>
    /// Extends the Result type, performs an action in a try-catch block, returning a new Result object encapsulating any exceptions thrown.
    /// </summary>
    /// <typeparam name="T">The type of the value within Result.</typeparam>
    /// <typeparam name="TK">The type of the value the function will return.</typeparam>
    /// <param name="result">The current Result object.</param>
    /// <param name="func">The function to be performed on the Result object.</param>
    /// <returns>Returns a new Result object either encapsulating the Result of executed action or the exception that has been thrown.</returns>
    public static Result<TK> Try<T, TK>(this Result<T> result, Func<T, TK> func)
    {
        try
        {
            // The failure check sits inside the try, but only func can throw here.
            return result.IsFailure
                ? Result.Fail<TK>(result.Error)
                : Result.Ok<TK>(func(result.Value));
        }
        catch (Exception e)
        {
            // Only the exception message is kept; its type and stack trace are lost, and the
            // failure has no title.
            return Result.Fail<TK>(e.Message);
        }
    }

    /// <summary>
    /// Extends the Result type, performs an action in a try-catch block, returning a new Result object encapsulating any exceptions thrown.
    /// </summary>
    /// <typeparam name="T">The type of the value within Result.</typeparam>
    /// <param name="result">The current Result object.</param>
    /// <param name="action">The action to be performed on the Result object.</param>
    /// <returns>Returns a new Result object either encapsulating the Result of executed action or the exception that has been thrown.</returns>
    public static Result Try<T>(this Result<T> result, Action<T> action)
    {
        try
        {
            if (result.IsFailure)
                return Result.Fail(result.Error, result.ErrorTitle);

            action(result.Value);
            return Result.Ok();
        }
        catch (Exception e)
        {
            // An exception becomes a failure with its message and the input's ErrorTitle.
            return Result.Fail(e.Message, result.ErrorTitle);
        }
    }
}
