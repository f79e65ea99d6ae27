/*
 * Checks text length against a default range of 0 to 160, narrowed by the metadata's TextMinLength
 * and TextMaxLength. When fixing is the sole option, overlong text is truncated to the maximum. It
 * then runs the Validate attribute check on the possibly truncated value.
 */
using System;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal class StringParameterValidator : ParameterValidator
{
    private static readonly Margins DefaultMargins = new()
    {
        TextMinLength = 0,
        TextMaxLength = 160
    };

    protected override Result ValidateImpl(ParameterMetadata parameterMetadata, ref String value, ValidatorOptions options)
    {
        Margins margins = GetMargins(parameterMetadata);
        // A null value counts as length 0, so it fails only if the minimum is above 0.
        Int32 textLength = value?.Length ?? 0;

        Boolean isLengthValid = textLength >= margins.TextMinLength && textLength <= margins.TextMaxLength;

        // Only too-long text is repaired; text shorter than the minimum still fails. Like the
        // numeric validators, this requires TryToFixValue to be the only option set.
        if (!String.IsNullOrEmpty(value) && textLength > margins.TextMaxLength && options == ValidatorOptions.TryToFixValue)
        {
            value = value.Substring(0, margins.TextMaxLength);
            isLengthValid = true;
        }

        if (!isLengthValid)
        {
            return Result.Fail(PrefixMessageWithParameterDisplayString(parameterMetadata, options,
                $"\"{value ?? String.Empty}\" (MaxLength:{margins.TextMaxLength}, MinLength: {margins.TextMinLength})"));
        }

        return ValidateAttributeValidator.Validate(parameterMetadata.Validate, value);
    }

    private static Margins GetMargins(ParameterMetadata properties)
    {
        Margins margins = DefaultMargins;

        // A TextMaxLength of 0 means no override, and a larger value can never raise the limit
        // above 160.
        if (properties.TextMaxLength < margins.TextMaxLength && properties.TextMaxLength != 0)
        {
            margins.TextMaxLength = properties.TextMaxLength;
        }

        // The minimum is compared against the possibly lowered maximum. For example, Max 10 with
        // Min 12 keeps the minimum at 0.
        if (properties.TextMinLength > margins.TextMinLength
            && properties.TextMinLength < margins.TextMaxLength)
        {
            margins.TextMinLength = properties.TextMinLength;
        }

        return margins;
    }

    protected struct Margins
    {
        public Int32 TextMinLength { get; set; }

        public Int32 TextMaxLength { get; set; }
    }
}
