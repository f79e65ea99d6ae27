/*
 * Maps a converter name, matched exactly against the converter class names, to a new converter
 * instance and applies it in either direction; an unknown name, or a null result from the
 * converter, returns the value unchanged.
 */
using Configurator.ParameterEditor.Converters;

namespace Configurator.ParameterEditor.Parameters.Converters;

public static class ValueConvertersFacade
{
    public static string ConvertTo(string converter, string value)
    {
        return GetValueConverterFor(converter)?.ConvertTo(value) ?? value;
    }
    
    public static string ConvertFrom(string converter, string value)
    {
        return GetValueConverterFor(converter)?.ConvertFrom(value) ?? value;
    }

    public static IParameterValueConverter? GetValueConverterFor(string converter)
    {
        // Each call creates a new instance, and a name that differs in letter case gets no
        // converter.
        return converter switch
        {
            nameof(Int32ToHexConverter) => new Int32ToHexConverter(),
            nameof(Int64ToHexConverter) => new Int64ToHexConverter(),
            _ => null
        };
    }
}
