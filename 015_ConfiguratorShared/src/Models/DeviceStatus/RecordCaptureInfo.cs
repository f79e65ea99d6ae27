namespace Configurator.Shared.Models.DeviceStatus;

/// <summary>
/// The records read from a device: the read summary and the record file's bytes.
/// </summary>
public record RecordCaptureInfo(string Metadata, byte[] Data);
