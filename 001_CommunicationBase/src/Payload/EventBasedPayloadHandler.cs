namespace Communication.Base.Payload;

/// <summary>
/// Hands every payload it receives to the OnPayloadReceived subscribers, on the caller's thread.
/// </summary>
public class EventBasedPayloadHandler : IPayloadHandler
{
    public event EventHandler<ReceivePayloadEventArgs> OnPayloadReceived;

    public Task ReceivePayloadAsync(byte channel, byte[] payloadBytes, CancellationToken ct)
    {
        OnPayloadReceived?.Invoke(this, new ReceivePayloadEventArgs(channel, payloadBytes));
        return Task.CompletedTask;
    }
}
