using System;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal class UInt64ParameterValidator : NumericParameterValidator
{
    private static readonly Margins UInt64Margins = new Margins(
        minValue: UInt64.MinValue,
        maxValue: UInt64.MaxValue,
        increment: 1);

    public override Margins DefaultMargins => UInt64Margins;
}
