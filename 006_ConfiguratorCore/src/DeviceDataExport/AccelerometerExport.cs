namespace Configurator.Core.DeviceDataExport;

/// <summary>
/// Names the file that one accelerometer capture of a device is saved to, in logDir.
/// </summary>
public class AccelerometerExport
{
    public AccelerometerExport(string fmType, string imei, string logDir)
    {
        LogPath = Path.Combine(logDir, $"{fmType}_{imei}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}_accelerometer.csv");
    }

    public string LogPath { get; }
}
