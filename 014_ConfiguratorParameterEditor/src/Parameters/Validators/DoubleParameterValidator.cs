/*
 * Numeric validator whose default range is the whole Double range with increment 1, so fractional
 * values fail unless metadata changes the increment.
 */
using System;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal class DoubleParameterValidator : NumericParameterValidator
{
    private static readonly Margins DoubleMargins = new Margins(
        minValue: Double.MinValue,
        maxValue: Double.MaxValue,
        increment: 1);

    public override Margins DefaultMargins => DoubleMargins;
}
