using System;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal class UInt16ParameterValidator : NumericParameterValidator
{
    private static readonly Margins UInt16Margins = new Margins(
        minValue: UInt16.MinValue,
        maxValue: UInt16.MaxValue,
        increment: 1);

    public override Margins DefaultMargins => UInt16Margins;
}
