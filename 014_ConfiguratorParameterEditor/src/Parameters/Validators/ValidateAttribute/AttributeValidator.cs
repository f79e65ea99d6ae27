/*
 * Base for checks that compare a value with its attribute text and return a Result.
 */
using System;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute;

internal abstract class AttributeValidator
{
    public abstract Result Validate(String attributeValue, String value);
}
