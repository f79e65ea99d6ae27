using System.Globalization;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Parameters.Converters;

namespace Configurator.ParameterEditor.Extensions;

/// <summary>
/// A parameter's limits as its value converter shows them to the user.
/// </summary>
public static class ValueFormat
{
    public static string GetFormattedMinMax(ParameterMetadata parameter, string separator) =>
        Format(parameter, parameter.Min) + separator + Format(parameter, parameter.Max);

    private static string Format(ParameterMetadata parameter, double? limit) =>
        limit == null ? "" : ValueConvertersFacade.ConvertFrom(parameter.ValueConverter, limit.Value.ToString(CultureInfo.InvariantCulture));
}
