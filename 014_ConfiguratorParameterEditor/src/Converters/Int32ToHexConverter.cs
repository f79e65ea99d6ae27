/*
 * Converts parameter values between hexadecimal text and decimal 32-bit integer text in both
 * directions. When the input fails to parse or overflows, it is returned unchanged.
 */
using System.Globalization;

namespace Configurator.ParameterEditor.Converters;

public class Int32ToHexConverter : IParameterValueConverter
{
    public string ConvertTo(string value)
    {
        try
        {
            // With HexNumber, "FF" becomes 255 and "FFFFFFFF" becomes -1, because the hex digits
            // are read as a two's-complement 32-bit value.
            var int32Value = int.Parse(value, NumberStyles.HexNumber);
            return int32Value.ToString();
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
            var int32Value = int.Parse(value);
            // X8 pads to eight uppercase digits, so 255 becomes "000000FF".
            return int32Value.ToString("X8");
        }
        catch
        {
            return value;
        }
    }
}
