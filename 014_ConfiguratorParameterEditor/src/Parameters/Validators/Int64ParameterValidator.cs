/*
 * Numeric validator defaulting to the Int64 range with increment 1; metadata Min, Max and
 * Increment can override these defaults.
 */
using System;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal class Int64ParameterValidator : NumericParameterValidator
{
    private static readonly Margins Int64Margins = new Margins(
        minValue: Int64.MinValue,
        maxValue: Int64.MaxValue,
        increment: 1);

    public override Margins DefaultMargins => Int64Margins;
}
