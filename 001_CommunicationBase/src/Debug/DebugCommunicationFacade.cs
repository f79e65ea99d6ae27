namespace Communication.Debug;

public static class DebugCommunicationFacade
{
    /// <summary>
    /// Each call makes a new listener; null options fall back to defaults.
    /// </summary>
    public static IDebugPortListener CreateDebugPortListener(IMessageTableLocator messageTableLocator, DebugPortListenerOptions options)
    {
        return new DebugPortListener(messageTableLocator, options);
    }
}
