namespace ConfiguratorReact.SignalR;

public partial class AsynchronousMessageStore
{
    /// <summary>
    /// A stored message, whatever the type it holds.
    /// </summary>
    private interface IAsynchronousMessage;
}
