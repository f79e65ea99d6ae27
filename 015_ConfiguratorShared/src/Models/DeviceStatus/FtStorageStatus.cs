using Jalterex.Tms.ProtoMessages;

namespace Configurator.Shared.Models.DeviceStatus;

/// <summary>
/// A storage as the FT status report gives it, with its kind.
/// </summary>
public record FtStorageStatus : StorageStatus
{
    public STParamStorageStatus.Types.StorageStatus.Types.StorageType StorageType { get; set; }
}
