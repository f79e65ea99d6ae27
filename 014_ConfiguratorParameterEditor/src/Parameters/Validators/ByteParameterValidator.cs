/*
 * Reuses the numeric validator, overriding only its default margins with one shared byte-range
 * instance.
 */
namespace Configurator.ParameterEditor.Parameters.Validators;

internal class ByteParameterValidator : NumericParameterValidator
{
    private static readonly Margins ByteMargins = new Margins(0, 255, 1);

    public override Margins DefaultMargins => ByteMargins;
}
