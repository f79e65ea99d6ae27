using System;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal class UInt32ParameterValidator : NumericParameterValidator
{
    private static readonly Margins UInt32Margins = new Margins(
        minValue: UInt32.MinValue,
        maxValue: UInt32.MaxValue,
        increment: 1
    );

    public override Margins DefaultMargins => UInt32Margins;
}
