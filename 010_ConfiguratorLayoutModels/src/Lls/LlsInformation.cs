/*
 * Groups measurements keyed by int, coefficients and available sensors.
 */
namespace Configurator.LayoutModels.Lls;

public class LlsInformation
{
    public Dictionary<int, LlsMeasurement> LlsMeasurements { get; set; }
    public LlsCoefficients LlsCoefficients { get; set; }
    public List<LlsSensor> AvailableSensors { get; set; }

    /// <summary>
    /// All three members are created here, so a newly constructed instance has none null.
    /// </summary>
    public LlsInformation()
    {
        LlsMeasurements = new Dictionary<int, LlsMeasurement>();
        LlsCoefficients = new LlsCoefficients();
        AvailableSensors = new List<LlsSensor>();
    }
}
