/*
 * Converts parameter values between hexadecimal text and decimal 64-bit integer text in both
 * directions. When the input fails to parse or overflows, it is returned unchanged.
 */
using System.Globalization;

namespace Configurator.ParameterEditor.Converters;

public class Int64ToHexConverter : IParameterValueConverter
{
    public string ConvertTo(string value)
    {
        try
        {
            var int64Value = long.Parse(value, NumberStyles.HexNumber);
            return int64Value.ToString();
        }
        catch
        {
            return value;
        }
    }

    public string ConvertFrom(string value)
    {
        try
        {
            var int64Value = long.Parse(value);
            // X8 is only a minimum width, so 255 becomes "000000FF" but 4294967296 becomes
            // "100000000".
            return int64Value.ToString("X8");
        }
        catch
        {
            return value;
        }
    }
}
