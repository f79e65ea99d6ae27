namespace Configurator.Core.Communication;

internal static class Converters
{
    /// <summary>
    /// Reads a hex string such as "0A1B" as its bytes; null when it is empty or not whole hex
    /// bytes.
    /// </summary>
    public static byte[] StringToByteArray(string hex)
    {
        if (string.IsNullOrEmpty(hex) || hex.Length % 2 != 0 || !hex.All(Uri.IsHexDigit))
        {
            return null;
        }

        return Convert.FromHexString(hex);
    }
}
