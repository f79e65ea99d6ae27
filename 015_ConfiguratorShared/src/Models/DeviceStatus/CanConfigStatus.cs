/*
 * Plain settable properties reporting CAN configuration state; carries data only, with no
 * validation or logic.
 */
namespace Configurator.Shared.Models.DeviceStatus;

public class CanConfigStatus
{
    public bool IsAutoscanned { get; set; }

    public bool HasCanFile { get; set; }

    public string MakeModelYear { get; set; }

    public DateTime CanFileTime { get; set; }
}
