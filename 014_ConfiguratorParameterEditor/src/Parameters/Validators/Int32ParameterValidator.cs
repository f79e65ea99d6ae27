/*
 * Numeric validator defaulting to the Int32 range with increment 1; metadata Min, Max and
 * Increment can override these defaults.
 */
using System;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal class Int32ParameterValidator : NumericParameterValidator
{
    private static readonly Margins Int32Margins = new Margins(
        minValue: Int32.MinValue,
        maxValue: Int32.MaxValue,
        increment: 1
    );

    public override Margins DefaultMargins => Int32Margins;
}
