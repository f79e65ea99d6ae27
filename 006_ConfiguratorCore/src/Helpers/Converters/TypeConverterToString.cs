/*
 * Turns a value into text: double and float use the invariant culture with up to fifteen decimals
 * and no trailing zeros, so 1.50 becomes "1.5"; other types go through Convert.ToString.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Configurator.Core.Helpers.Converters;

public static class TypeConverterToString
{
    private static readonly Dictionary<Type, Func<object, string>> TypeConverters =
        new Dictionary<Type, Func<object, string>> { { typeof(double), Double }, { typeof(float), Float } };

    public static string ConvertValue(object value)
    {
        // The lookup uses the exact runtime type. Value must not be null, because GetType is
        // called on it.
        return TypeConverters.TryGetValue(value.GetType(), out var converter) ?
            converter.Invoke(value) :
            Convert.ToString(value);
    }

    private static string Float(object value)
    {
        return ((float)value)
            .ToString("0.###############", CultureInfo.InvariantCulture);
    }

    public static string Double(object value)
    {
        return ((double)value)
            .ToString("0.###############", CultureInfo.InvariantCulture);
    }
}
