namespace Configurator.Shared.Web;

/// <summary>
/// A Result in a shape that serializers can write, for results that leave the process (hubs,
/// calls from the page).
/// </summary>
public class SerializableResult
{
    public SerializableResult()
    {
    }

    public SerializableResult(Result result)
    {
        IsSuccess = result.IsSuccess;
        Error = result.Error;
        ErrorTitle = result.ErrorTitle;
    }

    public bool IsSuccess { get; set; }

    public bool IsFailure => !IsSuccess;

    public string Error { get; set; }

    public string ErrorTitle { get; set; }

    public static SerializableResult<T> Ok<T>(T value) => new() { IsSuccess = true, Value = value };

    public static SerializableResult<T> Fail<T>(string error, string errorTitle = null) =>
        new() { Error = error, ErrorTitle = errorTitle };
}

public class SerializableResult<T> : SerializableResult
{
    public T Value { get; set; }
}
