namespace Communication.Debug;

/// <summary>
/// Names the firmware build whose message table decodes a device's debug packets.
/// </summary>
public readonly record struct MessageTableInfo(string BuildVersion, string BuildTime, int CpuId);
