/*
 * Numeric validator defaulting to the Int16 range with increment 1; metadata Min, Max and
 * Increment can override these defaults.
 */
using System;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal class Int16ParameterValidator : NumericParameterValidator
{
    private static readonly Margins Int16Margins = new Margins(
        minValue: Int16.MinValue,
        maxValue: Int16.MaxValue,
        increment: 1);

    public override Margins DefaultMargins => Int16Margins;
}
