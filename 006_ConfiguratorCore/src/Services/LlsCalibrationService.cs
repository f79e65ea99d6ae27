using System.Globalization;
using System.IO;
using System.Text;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.LayoutModels.Lls;
using Configurator.Shared.Device;
using Configurator.Shared.Models.LLS;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using Configurator.Core.Helpers;

namespace Configurator.Core.Services;

/// <summary>
/// Pairs values the user reads off a tank with the values the fuel level sensor reports for them,
/// and fits the third-degree polynomial that turns sensor values into fuel levels.
/// </summary>
public class LlsCalibrationService
{
    private const int PolynomialOrder = 3;

    private readonly CurrentDevice _currentDevice;
    private readonly ICommunication _communication;

    public LlsCalibrationService(CurrentDevice currentDevice, ICommunication communication)
    {
        _currentDevice = currentDevice;
        _communication = communication;
    }

    private LlsInformation Lls => _currentDevice.Lls;

    public List<LlsSensor> GetAvailableSensors() => Lls.AvailableSensors;

    /// <summary>
    /// Reads the sensor's current value from the device and stores it with the user's value in the
    /// given row, replacing what the row held.
    /// </summary>
    public async Task<Result<LlsMeasurement>> MeasureLls(double userValue, int selectedSensorId, int selectedRowId)
    {
        if (!_currentDevice.Connected)
        {
            return Result.Fail<LlsMeasurement>(Resources.NotConnected);
        }

        var statusResult = await _communication.Status.GetSingleStatusParameter((ushort)selectedSensorId, CancellationToken.None);
        if (statusResult.IsFailure)
        {
            return Result.Fail<LlsMeasurement>(statusResult.Error);
        }

        if (!double.TryParse(statusResult.Value.Value.ConvertedValue?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var deviceValue))
        {
            return Result.Fail<LlsMeasurement>(Resources.NoSensorWasFound);
        }

        var measurement = new LlsMeasurement { UserValue = userValue, DeviceValue = deviceValue };
        Lls.LlsMeasurements[selectedRowId] = measurement;
        return Result.Ok(measurement);
    }

    public Result<List<LlsMeasurementRow>> GetLlsMeasurements()
    {
        return Result.Ok(Lls.LlsMeasurements
            .OrderBy(row => row.Key)
            .Select(row => new LlsMeasurementRow { Id = row.Key, Measurements = { [row.Key] = row.Value } })
            .ToList());
    }

    /// <summary>
    /// Least-squares fit of the user values over the device values, A0 the cubic term and A3 the
    /// constant as MathHelpers gives them. Fewer rows than coefficients leave them at zero.
    /// </summary>
    public LlsCoefficients CalculateLlsPolynomial()
    {
        var rows = Lls.LlsMeasurements.Values.ToArray();
        var coefficients = new LlsCoefficients();
        if (rows.Length > PolynomialOrder && MathHelpers.CalculatePolynomial(rows.Select(r => r.DeviceValue).ToArray(),
                rows.Select(r => r.UserValue).ToArray(), out var a0, out var a1, out var a2, out var a3))
        {
            coefficients = new LlsCoefficients { A0Coefficient = a0, A1Coefficient = a1, A2Coefficient = a2, A3Coefficient = a3 };
        }

        Lls.LlsCoefficients = coefficients;
        return coefficients;
    }

    public Result ResetLlsRow(int selectedRowId)
    {
        return Lls.LlsMeasurements.Remove(selectedRowId)
            ? Result.Ok()
            : Result.Fail(Resources.NoDataAvailable);
    }

    public Result ResetAllLls()
    {
        if (Lls.LlsMeasurements.Count == 0)
        {
            return Result.Fail(Resources.NoDataAvailable);
        }

        Lls.LlsMeasurements.Clear();
        Lls.LlsCoefficients = new LlsCoefficients();
        return Result.Ok();
    }

    /// <summary>
    /// Writes the rows and the last computed coefficients as semicolon separated values.
    /// </summary>
    public Result ExportLlsData(string filePath)
    {
        var text = new StringBuilder();
        text.AppendLine("Row;UserValue;DeviceValue");
        foreach (var (rowId, row) in Lls.LlsMeasurements.OrderBy(row => row.Key))
        {
            text.AppendLine(FormattableString.Invariant($"{rowId};{row.UserValue};{row.DeviceValue}"));
        }

        var c = Lls.LlsCoefficients;
        text.AppendLine(FormattableString.Invariant($"Coefficients;{c.A0Coefficient};{c.A1Coefficient};{c.A2Coefficient};{c.A3Coefficient}"));

        try
        {
            File.WriteAllText(filePath, text.ToString());
            return Result.Ok();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
        {
            return Result.Fail(string.Format(Resources.FailedToSaveFileFrmt, filePath));
        }
    }
}
