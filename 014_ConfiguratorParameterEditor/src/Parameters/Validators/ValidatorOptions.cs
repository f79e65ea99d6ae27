/*
 * Bit flags that adjust validation and can be combined with |; None is zero.
 */
namespace Configurator.ParameterEditor.Parameters.Validators;

[Flags]
public enum ValidatorOptions
{
    None = 0,
    DontUseParameterIdsInMessages = 1,
    AllowValuesNotInCollection = 2,
    TryToFixValue = 4,
}
