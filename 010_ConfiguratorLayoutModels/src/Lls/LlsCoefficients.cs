/*
 * Four coefficients, A0 to A3, used in calibration; each starts at zero.
 */
namespace Configurator.LayoutModels.Lls;

public class LlsCoefficients
{
    public double A0Coefficient { get; set; }
    public double A1Coefficient { get; set; }
    public double A2Coefficient { get; set; }
    public double A3Coefficient { get; set; }
}
