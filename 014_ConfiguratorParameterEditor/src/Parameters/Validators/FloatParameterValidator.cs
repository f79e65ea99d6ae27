/*
 * Numeric validator defaulting to the full Single range with increment 1; metadata Min, Max and
 * Increment can override these defaults.
 */
using System;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal class FloatParameterValidator : NumericParameterValidator
{
    public override Margins DefaultMargins => FloatMargins;

    private static readonly Margins FloatMargins = new(
        minValue: Single.MinValue,
        maxValue: Single.MaxValue,
        increment: 1);
}
