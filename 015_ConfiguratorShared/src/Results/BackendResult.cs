namespace Configurator.Shared.Results;

/// <summary>
/// A value, or an error told as a title and paragraphs.
/// </summary>
public record BackendResult<T>(T Value, BackendError Error = null)
{
    public bool IsError => Error != null;
}

public record BackendError(string Title, IReadOnlyList<string> Paragraphs);
