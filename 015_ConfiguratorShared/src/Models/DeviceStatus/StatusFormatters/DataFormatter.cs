using System;
using System.Globalization;

namespace Configurator.Shared.Models.DeviceStatus.StatusFormatters;

public static class DataFormatter
{
    private static readonly string[] Units = ["B", "KB", "MB", "GB", "TB"];

    /// <summary>
    /// Scales by 1024 to the largest unit that keeps the value at 1 or more, e.g. 1536 gives "1.5 KB".
    /// </summary>
    public static string GetBytes(long bytes)
    {
        double value = bytes;
        var unit = 0;
        while (Math.Abs(value) >= 1024 && unit < Units.Length - 1)
        {
            value /= 1024;
            unit++;
        }

        return $"{value.ToString("0.##", CultureInfo.InvariantCulture)} {Units[unit]}";
    }
}

public static class TimeStatusFormatter
{
    /// <summary>
    /// Unix time in seconds as a UTC date and time.
    /// </summary>
    public static string TimestampTime(long seconds) =>
        DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    /// <summary>
    /// A span of seconds as days, hours, minutes and seconds, e.g. 90061 gives "1d 01:01:01".
    /// </summary>
    public static string Duration(long seconds)
    {
        var span = TimeSpan.FromSeconds(seconds);
        return $"{(int)span.TotalDays}d {span:hh\\:mm\\:ss}";
    }
}
