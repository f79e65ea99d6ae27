/*
 * Declares a pair of string-to-string conversions for parameter values, one for each direction.
 */
using Configurator.LayoutModels.Enums;

namespace Configurator.ParameterEditor.Converters;

public interface IParameterValueConverter
{
    string ConvertTo(string value);

    string ConvertFrom(string value);
}
