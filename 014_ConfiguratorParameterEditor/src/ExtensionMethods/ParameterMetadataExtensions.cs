/*
 * Decides whether a parameter's current value counts as empty, using a rule picked by its declared
 * type.
 */
using System;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.LayoutModels.Enums;

namespace Configurator.ParameterEditor.ExtensionMethods;

public static class ParameterMetadataExtensions
{
    public static bool HasEmptyValue(this ParameterMetadata parameterMetadata)
    {
        EnsureThat.EnsureArg6.IsNotNull(parameterMetadata, paramName: nameof(parameterMetadata));

        string value = parameterMetadata.ParameterValue;

        switch (parameterMetadata.ParameterType)
        {
            case ParameterType.String:
            case ParameterType.Enum:
            case ParameterType.SString:
                // Null and the empty string both count as empty for text-like types.
                return string.IsNullOrEmpty(value);
            case ParameterType.Byte:
            case ParameterType.Uint8:
            case ParameterType.Uint16:
            case ParameterType.UInt16:
            case ParameterType.Int16:
            case ParameterType.Uint32:
            case ParameterType.UInt32:
            case ParameterType.Int32:
            case ParameterType.Uint:
                // Integer types are empty only for the exact text "0", so "00", " 0" or an empty
                // string are not treated as empty.
                return "0".Equals(value);
            case ParameterType.Float:
                // Text that does not parse is not empty, and since no nonzero double has a
                // magnitude below double.Epsilon, only an exact zero counts.
                return double.TryParse(value, out var floatValue) && Math.Abs(floatValue) < double.Epsilon;
            case ParameterType.Single:
                return float.TryParse(value, out var singleValue) && Math.Abs(singleValue) < float.Epsilon;
            default:
                // Any type without a case throws, so a new ParameterType member needs a branch
                // here.
                throw new InvalidOperationException($"Unknown parameter type: {parameterMetadata.ParameterType}");
        }
    }
}
