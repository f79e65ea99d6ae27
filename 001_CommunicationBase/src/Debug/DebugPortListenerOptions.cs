namespace Communication.Debug;

public sealed class DebugPortListenerOptions
{
    /// <summary>
    /// A binary packet that no message table decodes is passed on as a hex dump instead of dropped.
    /// </summary>
    public bool ShowBinaryPacketDumpIfCantDecode { get; set; }
}
