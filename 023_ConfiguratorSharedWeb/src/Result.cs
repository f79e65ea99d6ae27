namespace Configurator.Shared.Web;

/// <summary>
/// Outcome of an operation: a success, or a failure with an error text and an optional title.
/// </summary>
public class Result
{
    protected Result(bool isSuccess, string error, string errorTitle)
    {
        IsSuccess = isSuccess;
        Error = error;
        ErrorTitle = errorTitle;
    }

    public bool IsSuccess { get; }

    public bool IsFailure => !IsSuccess;

    /// <summary>
    /// Null on a success.
    /// </summary>
    public string Error { get; }

    public string ErrorTitle { get; }

    public static Result Ok() => new(true, null, null);

    public static Result Fail(string error, string errorTitle = null) => new(false, error, errorTitle);

    public static Result<T> Ok<T>(T value) => new(value, true, null, null);

    public static Result<T> Fail<T>(string error, string errorTitle = null) => new(default, false, error, errorTitle);

    /// <summary>
    /// A success when every result succeeded; otherwise a failure whose error joins the failures'
    /// errors with the separator and whose title is the first failure's.
    /// </summary>
    public static Result Combine(string errorSeparator, params Result[] results)
    {
        var failures = results.Where(r => r.IsFailure).ToList();
        return failures.Count == 0
            ? Ok()
            : Fail(string.Join(errorSeparator, failures.Select(r => r.Error)), failures[0].ErrorTitle);
    }
}

public class Result<T> : Result
{
    private readonly T _value;

    protected internal Result(T value, bool isSuccess, string error, string errorTitle)
        : base(isSuccess, error, errorTitle)
    {
        _value = value;
    }

    public static Result<T> Success(T value) => new(value, true, null, null);

    public static Result<T> Failed(string error, string errorTitle = null) => new(default, false, error, errorTitle);

    /// <summary>
    /// The value of a success; reading it from a failure throws.
    /// </summary>
    public T Value => IsSuccess
        ? _value
        : throw new InvalidOperationException($"A failed result has no value: {Error}");
}
