namespace Communication.Debug;

/// <summary>
/// The message formats of one firmware build, by message id. A format takes the packet's
/// arguments as {0}, {1}, ...
/// </summary>
public interface IMessageTable
{
    bool TryGetFormat(uint messageId, out string format);
}
