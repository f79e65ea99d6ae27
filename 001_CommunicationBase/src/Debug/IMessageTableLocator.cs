namespace Communication.Debug;

/// <summary>
/// Finds the message table of a firmware build; null when none is known.
/// </summary>
public interface IMessageTableLocator
{
    Task<IMessageTable?> LocateAsync(MessageTableInfo tableInfo, CancellationToken ct);
}
