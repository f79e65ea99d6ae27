/*
 * Turns an enum value into its bytes, most significant first, by parsing its hex form two digits
 * at a time.
 */
namespace Configurator.Base.Extensions;

public static class EnumExtensions
{
    public static byte[] Value(
        this Enum enumValue)
    {
        // "X" pads to the underlying type's width, e.g. an int-backed 258 gives "00000102", which
        // yields {0, 0, 1, 2}.
        string enumValuedString = enumValue.ToString("X");
        return Enumerable.Range(0, enumValuedString.Length)
            .Where(static x => x % 2 == 0)
            .Select(x => Convert.ToByte(enumValuedString.Substring(x, 2), 16))
            .ToArray();
    }
}
