/*
 * Extends the shared cellular status with two raw byte codes.
 */
namespace Configurator.Shared.Models.DeviceStatus;

public record FmbCellularStatus : CellularStatus
{
    public byte ModemStatus { get; set; }
    public byte SignalLevelStatus { get; set; }
}
