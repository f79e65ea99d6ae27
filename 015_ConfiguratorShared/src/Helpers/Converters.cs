using System;

namespace Configurator.Shared.Helpers;

public static class Converters
{
    /// <summary>
    /// Hex text such as "0A1B" to its bytes; null when the text is not hex of whole bytes.
    /// </summary>
    public static byte[] StringToByteArray(string hex)
    {
        try
        {
            return Convert.FromHexString(hex ?? string.Empty);
        }
        catch (FormatException)
        {
            return null;
        }
    }
}
