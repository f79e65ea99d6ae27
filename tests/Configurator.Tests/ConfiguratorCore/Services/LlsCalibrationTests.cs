using Configurator.Core.Services;
using Configurator.LayoutModels.Lls;
using Configurator.Shared.Device;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Services;

public class LlsCalibrationTests
{
    [Fact]
    public void The_polynomial_is_fitted_to_the_measured_rows_and_needs_more_rows_than_coefficients()
    {
        using var provider = CoreServices.Build(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        var service = provider.GetRequiredService<LlsCalibrationService>();
        var measurements = provider.GetRequiredService<CurrentDevice>().Lls.LlsMeasurements;
        // A cubic with known coefficients, so the fitted ones can be checked against 2, 0.5, 0.01
        // and 0.0001.
        static double Fuel(double x) => 2 + 0.5 * x + 0.01 * x * x + 0.0001 * x * x * x;

        foreach (var (row, deviceValue) in new[] { (1, 0d), (2, 10d), (3, 25d) })
        {
            measurements[row] = new LlsMeasurement { DeviceValue = deviceValue, UserValue = Fuel(deviceValue) };
        }

        // Three rows against four coefficients are too few, and every coefficient stays 0.
        Assert.Equal(0, service.CalculateLlsPolynomial().A1Coefficient);

        measurements[4] = new LlsMeasurement { DeviceValue = 40, UserValue = Fuel(40) };
        measurements[5] = new LlsMeasurement { DeviceValue = 80, UserValue = Fuel(80) };
        var c = service.CalculateLlsPolynomial();

        // A0 holds the cubic term and A3 the constant: 0.0001, 0.01, 0.5, 2.
        Assert.Equal(new[] { 0.0001, 0.01, 0.5, 2 }, new[] { c.A0Coefficient, c.A1Coefficient, c.A2Coefficient, c.A3Coefficient }.Select(a => Math.Round(a, 6)));
        Assert.True(service.ResetLlsRow(4).IsSuccess);
        // Row 4 has already been reset, so a second reset fails.
        Assert.True(service.ResetLlsRow(4).IsFailure);
    }
}
