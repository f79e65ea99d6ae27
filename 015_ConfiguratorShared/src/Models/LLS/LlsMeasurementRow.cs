using Configurator.LayoutModels.Lls;

namespace Configurator.Shared.Models.LLS;

/// <summary>
/// One row of a fuel level sensor calibration: the measurement taken for it, by the row's id.
/// </summary>
public class LlsMeasurementRow
{
    public int Id { get; set; }

    public Dictionary<int, LlsMeasurement> Measurements { get; set; } = new();
}
