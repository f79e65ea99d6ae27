/*
 * Base for the numeric validators, whose subclasses only supply DefaultMargins. ValidateImpl
 * parses the text as a Double using invariant culture and any number style. It then checks the
 * number against margins that GetMargins builds from the defaults and the metadata's Min, Max and
 * Increment. When fixing is requested, an out-of-range value is clamped. The possibly rewritten
 * text is then passed to the Validate attribute check.
 */
using System;
using System.Globalization;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal abstract class NumericParameterValidator : ParameterValidator
{
    private const NumberStyles Style = NumberStyles.Any;

    public abstract Margins DefaultMargins { get; }

    protected override Result ValidateImpl(ParameterMetadata parameterMetadata, ref String value, ValidatorOptions options)
    {
        if (!Double.TryParse(value, Style, CultureInfo.InvariantCulture, out Double numericValue))
        {
            return Result.Fail(PrefixMessageWithParameterDisplayString(parameterMetadata, options,
                $"Value `{value}` is not number."));
        }

        (Boolean isValid, String message) = ValidateMargins(parameterMetadata, numericValue, options);
        // The test uses equality, not HasFlag, so fixing happens only when TryToFixValue is the
        // sole option; combined with DontUseParameterIdsInMessages, an invalid value fails
        // instead.
        if (!isValid && options == ValidatorOptions.TryToFixValue)
        {
            // Values above Max become Max and every other failure becomes Min. For example, with
            // Min 0, Max 100 and Increment 5, the value 7 is in range but fails the increment, so
            // it is fixed to "0".
            value = FixParameterValue(numericValue, parameterMetadata);
            isValid = true;
        }

        if (!isValid)
        {
            return Result.Fail(message);
        }

        // Attribute rules run only after range and increment pass, on the text that may have been
        // fixed.
        return ValidateAttributeValidator.Validate(parameterMetadata.Validate, value);
    }

    private String FixParameterValue(Double numericValue, ParameterMetadata parameterMetadata)
    {
        Margins margins = GetMargins(parameterMetadata);
        if (numericValue > margins.MaxValue)
        {
            return margins.MaxValue.ToString(CultureInfo.InvariantCulture);
        }

        return margins.MinValue.ToString(CultureInfo.InvariantCulture);
    }

    private (Boolean, String) ValidateMargins(ParameterMetadata parameterMetadata, Double numericValue, ValidatorOptions options)
    {
        Margins margins = GetMargins(parameterMetadata);

        String GetMarginsErrorMessage()
        {
            return PrefixMessageWithParameterDisplayString(parameterMetadata, options,
                String.Format(Resources.ValidateErrorNumericMarginsFmt2, margins.MinValue, margins.MaxValue));
        }

        String GetIncrementErrorMessage()
        {
            return PrefixMessageWithParameterDisplayString(parameterMetadata, options,
                String.Format(Resources.ValidateErrorNumericIncrementFmt1, margins.Increment));
        }

        if (numericValue < margins.MinValue)
        {
            return (false, GetMarginsErrorMessage());
        }

        if (numericValue > margins.MaxValue)
        {
            return (false, GetMarginsErrorMessage());
        }

        // Only increments of 1 or more are enforced, and multiples are counted from zero, not from
        // Min. For example, with increment 5, the value 12 fails because 12 % 5 = 2, while -10 and
        // 0 pass.
        if (margins.Increment >= 1 && numericValue % margins.Increment != 0 && numericValue != 0)
        {
            return (false, GetIncrementErrorMessage());
        }

        return (true, null);
    }

    private Margins GetMargins(ParameterMetadata properties)
    {
        // Margins is a struct, so this is a copy, and the changes below never alter the shared
        // static defaults.
        Margins margins = DefaultMargins;

        if (properties.Increment != null)
        {
            margins.Increment = properties.Increment.Value;
        }

        if (properties.Min.HasValue)
        {
            // Min replaces the default lower bound unconditionally, while Max applies only when it
            // is tighter than the default.
            margins.MinValue = properties.Min.Value;
        }

        if (properties.Max.HasValue && properties.Max.Value < margins.MaxValue)
        {
            margins.MaxValue = properties.Max.Value;
        }

        return margins;
    }

    public struct Margins
    {
        public Margins(Double minValue, Double maxValue, Double increment)
        {
            MinValue = minValue;
            MaxValue = maxValue;
            Increment = increment;
        }

        public Double MinValue { get; set; }

        public Double MaxValue { get; set; }

        public Double Increment { get; set; }
    }
}
