namespace Configurator.Shared.Communication.Models.FileManagement;

/// <summary>
/// The device's answer to a file data packet: a FileDataUploadingResult code and, after a CRC
/// error, the packet it wants again.
/// </summary>
public record FileDataAckNackInfo(byte ReturnCode, int PacketNumberToResend);
