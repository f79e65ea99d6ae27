/*
 * Keeps only the latest message per string key in a concurrent dictionary, so storing under an
 * existing key replaces the previous message; each value is wrapped together with the type it was
 * stored as.
 */
using System.Collections.Concurrent;

namespace ConfiguratorReact.SignalR;

public partial class AsynchronousMessageStore
{
    private readonly ConcurrentDictionary<string, IAsynchronousMessage> _messageStore = new();

    /// <summary>
    /// Store the latest occurance of the message
    /// </summary>
    /// <param name="key">Message key</param>
    /// <param name="value">Message object</param>
    public void StoreMessage<T>(string key, T value)
    {
        _messageStore[key] = new AsynchronousMessage<T>(value);
    }

    public IEnumerable<string> GetMessageKeys() => _messageStore.Keys;

    public T GetMessages<T>(string key)
    {
        if (!_messageStore.TryGetValue(key, out var asynchronousMessage))
        {
            return default;
        }

        // The generic wrapper is matched exactly, so a message must be read with the same T it was
        // stored with; a missing key yields default and a different T throws InvalidDataException.
        if (asynchronousMessage is AsynchronousMessage<T> asynchronousMessageTyped)
        {
            return asynchronousMessageTyped.Message;
        }

        throw new InvalidDataException($"Message for key {key} does not store data of type {typeof(T)}");
    }

    private class AsynchronousMessage<T> : IAsynchronousMessage
    {
        public T Message { get; }

        public AsynchronousMessage(T message)
        {
            Message = message;
        }
    }
}
