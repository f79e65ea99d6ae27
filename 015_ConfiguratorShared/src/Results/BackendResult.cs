namespace Configurator.Shared.Results;

/// <summary>
/// A value or an error, sent to the client whole; the error's paragraphs are shown under its title.
/// </summary>
public class BackendResult<T>
{
    public T Value { get; init; }

    public BackendError Error { get; init; }

    public bool IsError => Error != null;
}

public record BackendError(string Title, IReadOnlyList<string> Paragraphs);
