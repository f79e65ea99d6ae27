/*
 * Holds a UserValue and a DeviceValue, both as doubles.
 */
namespace Configurator.LayoutModels.Lls;

public class LlsMeasurement
{
    public double UserValue { get; set; }
    
    public double DeviceValue { get; set; }
}
