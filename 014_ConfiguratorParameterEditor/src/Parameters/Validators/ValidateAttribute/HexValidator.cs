/*
 * Null or empty values pass. Any other value fails unless every character is a hexadecimal digit.
 * The attribute text is ignored.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Parameters.Validators.ValidateAttribute;

internal class HexValidator : AttributeValidator
{
    public override Result Validate(String attributeValue, String value)
    {
        if (String.IsNullOrEmpty(value))
        {
            return Result.Ok();
        }

        var builder = new StringBuilder();
        // The anchored pattern with + needs at least one hex digit and rejects separators such as
        // spaces or colons.
        if (!Regex.IsMatch(value, "^[0-9a-fA-F]+$"))
        {
            builder.AppendLine($"{value} There are some invalid characters.");
        }

        String errors = builder.ToString();
        if (!String.IsNullOrEmpty(errors))
        {
            return Result.Fail(errors);
        }

        return Result.Ok();
    }
}
