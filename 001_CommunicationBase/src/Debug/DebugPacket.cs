namespace Communication.Debug;

/// <summary>
/// One decoded debug message: a text line, a formatted binary packet or a dump of one.
/// </summary>
public sealed record DebugPacket(string Message);
