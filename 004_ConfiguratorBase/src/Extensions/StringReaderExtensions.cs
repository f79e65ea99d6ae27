/*
 * Lazily yields each line until ReadLine returns null; the null check runs only once enumeration
 * starts.
 */
namespace Configurator.Base.Extensions;

public static class StringReaderExtensions
{
    public static IEnumerable<string> ReadAllLines(
        this StringReader reader)
    {
        ArgumentNullException.ThrowIfNull(reader, nameof(reader));
        string? value;
        while ((value = reader?.ReadLine()) != null)
        {
            yield return value;
        }
    }
}
